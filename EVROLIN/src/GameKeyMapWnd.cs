/*
 * Runs game key mapping for one screen view. Keys start the external GameKeyMap.exe helper with
 * the view handle, game name and mode. F1 starts game mode (mode 1) and then toggles the mouse
 * mode. F2 starts the helper in mode 0, and Escape stops it. In mode 1 the preview's mouse events
 * are routed into InputConvert, and InputConvert turns keys and mouse input into touch events.
 * GameKeyMapWnd raises these again through its call event. IsOpen, process and isGameMode are
 * shared between the UI thread and the task that waits for the helper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PreviewCli;
using EVROLIN.CppInterface;
using EVROLIN.Views;

namespace EVROLIN
{
    public class GameKeyMapWnd
    {
        /// <summary>
        /// The view's window handle, truncated to int; it is the helper's first argument.
        /// </summary>
        int handle;
        private ScreenViewProxy view;
        private Process process;
        private bool IsOpen;

        MouseListener mouseListener;

        /// <summary>
        /// F1 in game mode flips this between 0 and 1 and applies it; any starting value other than
        /// 0 goes to 0.
        /// </summary>
        uint mouseStates = (uint)Mouse.MouseModeStates.AbsoluteNoShow;
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(String lpClassName, String lpWindowName);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def,
                StringBuilder retVal, int size, string filePath);//kernel32.dll

        Job job = new Job();
        /// <summary>
        /// One space, not empty, so StartGameKeyMapWnd's length check passes before any game is
        /// seen. F1 would then look for " .json".
        /// </summary>
        string gameName = " ";
        private InputConvert inputConvert = new InputConvert();

        [DllImport("user32.dll")]
        private static extern bool PostMessage(int hhwnd, uint msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32.dll")]
        private static extern IntPtr LoadKeyboardLayout(string pwszKLID, uint Flags);

        /// <summary>
        /// Carries id, position and action for each touch event that InputConvert produces.
        /// </summary>
        public event SendMouseEventCallback call;

        public GameKeyMapWnd(ScreenViewProxy view)
        {
            this.view = view;
            this.handle = (int)view.Handle;
            // The converter's touch output comes back through SendMouseEvent to this class's call
            // event.
            this.inputConvert.call += SendMouseEvent;
        }

        public void StartGameKeyMapWnd(int handler, string gameName, int mode)
        {
            // An empty name does nothing, and the running helper is left as it is.
            if (gameName.Length == 0)
            {
                return;
            }
            if (IsOpen && process != null)
            {
                // Stopping resets IsOpen, so the check below goes on and starts a new helper.
                StopGameKeyMapWnd();
            }
            // The helper must exist in the application's base directory, or nothing starts and
            // game mode stays off.
            if (!IsOpen && File.Exists(AppDomain.CurrentDomain.BaseDirectory + "GameKeyMap.exe"))
            {
                if (mode == 1)
                {
                    // isGameMode is set here, synchronously, so a caller can check it as soon as
                    // this method returns.
                    inputConvert.isGameMode = true;
                    mouseListener = new MouseListener(OnMouseEvent);
                    this.view.Preview.RegisterMouseListenerProxy(this.view.PreviewHandle, mouseListener);
                    this.view.Preview.SetMouseModeProxy(this.view.PreviewHandle, (uint)Mouse.MouseModeStates.AbsoluteNoShow);
                }


                // Set before the launch, so a second request meanwhile starts no second helper.
                IsOpen = true;
                // Waits for the helper on a background task; when it exits the flags reset so game
                // mode ends with it, unless it was stopped or replaced meanwhile.
                Task.Factory.StartNew(() =>
                {
                    // Handle 132456, game "mygame" and mode 1 give the arguments "132456 mygame
                    // 1".
                    var started = Process.Start(AppDomain.CurrentDomain.BaseDirectory + "GameKeyMap.exe", $"{handler} {gameName} {mode}");
                    process = started;
                    // Each launched helper is added to the job.
                    job.AddProcess(started.Handle);
                    started.WaitForExit();
                    started.Dispose();
                    if (process == started)
                    {
                        process = null;
                        IsOpen = false;
                        inputConvert.isGameMode = false;
                    }
                });
            }
        }

        public void UpDateContentChanged(DisplayContentChangedProxy displayContent)
        {
            // Only game content updates the name; other apps keep the last game name.
            if (displayContent.appType == (int)AppType.APP_TYPE_GAME)
            {
                gameName = displayContent.packageName;
            }
        }

        public void OnToggleDisplayStatus(ToggleDisplayStatusProxy status)
        {
            if (process != null)
            {
                IntPtr v_windowHandle = FindWindow("GameMapWndDialog", "GameMapWnd");
                // ShowWindow 0 hides the helper's window while the display is paused, and 9
                // restores it; it is found by class and title.
                ShowWindow(v_windowHandle, status.isPause ? 0 : 9);
            }
        }

        public void StopGameKeyMapWnd()
        {
            // Game-mode cleanup: refocus the screen, turn the IME back on, and release all held
            // touches. Then put the preview back into plain Absolute mouse mode and unregister the
            // mouse listener.
            if (inputConvert.isGameMode)
            {
                var screenControl = view.GetScreenView();
                screenControl.Focus();
                screenControl.SetInputImeState(true);
                inputConvert.stopAllTouchID();
                inputConvert.isGameMode = false;
                view.Preview.SetMouseModeProxy(view.PreviewHandle, (uint)Mouse.MouseModeStates.Absolute);
                view.Preview.UnRegisterMouseListenerProxy(view.PreviewHandle);
                mouseListener = null;
            }

            process?.Kill();
            // Clearing process first makes the helper's waiting task skip its own reset once Kill
            // ends the helper.
            process = null;
            IsOpen = false;
        }

        public string ReadIniValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // Reads from game_config.ini in the current working directory. A missing key gives the
            // fixed default, and values are cut to 255 characters.
            GetPrivateProfileString(Section, Key, "GameforPeace", temp, 255, "./game_config.ini");
            return temp.ToString();
        }
        public async void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Uses the live key state, not e.Key, so F1 counts while it is held down.
            if (Keyboard.IsKeyDown(Key.F1))
            {
                if (inputConvert.isGameMode)
                {
                    mouseStates = (uint)(mouseStates == 0 ? 1 : 0);
                    view.Preview.SetMouseModeProxy(view.PreviewHandle, mouseStates);
                }
                else
                {
                    // Game "mygame" needs BaseDirectory + "mygame.json"; if it can't be loaded the
                    // helper is not started.
                    if (inputConvert.LoadKeyMap(AppDomain.CurrentDomain.BaseDirectory + gameName + ".json"))
                    {
                        StartGameKeyMapWnd(handle, gameName, 1);
                    }
                    // Without a key map or a started helper game mode is off, and the IME stays on.
                    if (!inputConvert.isGameMode)
                    {
                        return;
                    }
                    // The IME is turned off so keys reach the mapping instead of text input.
                    var screenControl = view.GetScreenView();
                    screenControl.Focus();
                    screenControl.SetInputImeState(false);
                    // The helper starts on a background task. After one second the cast window is
                    // activated and focused again, so it keeps keyboard input.
                    await Task.Delay(1000);
                    view.GetWindow().Activate();
                    screenControl.Focus();
                    
                }
                return;
            }
            if (Keyboard.IsKeyDown(Key.F2))
            {
                StartGameKeyMapWnd(handle, gameName, 0);
                // Mode 0 registers no mouse listener, and game mode is switched off even if it was
                // on.
                inputConvert.isGameMode = false;
            }
            else if (Keyboard.IsKeyDown(Key.Escape))
            {
                // Escape when not in game mode is swallowed and never reaches the converter.
                if (inputConvert.isGameMode)
                {
                    StopGameKeyMapWnd();
                }
            }
            else
            {
                inputConvert.KeyEvent(sender, e);
            }
        }
        private void OnMouseEvent(MouseEventType type, uint flag, long x, long y, short zDelta)
        {
            // Move and wheel events carry the position; button events pass only down or up and the
            // button id. Other event types are ignored.
            var pos = new Point(x, y);
            switch (type)
            {
                case MouseEventType.MouseMove:
                    inputConvert.MouseEvent(view, pos);
                    break;
                case MouseEventType.LButtonDown:
                    inputConvert.MouseClick(true, (int)MouseKey.M_Left);
                    break;
                case MouseEventType.LButtonUp:
                    inputConvert.MouseClick(false, (int)MouseKey.M_Left);
                    break;
                case MouseEventType.RButtonDown:
                    inputConvert.MouseClick(true, (int)MouseKey.M_Right);
                    break;
                case MouseEventType.RButtonUp:
                    inputConvert.MouseClick(false, (int)MouseKey.M_Right);
                    break;
                case MouseEventType.MouseWheel:
                    inputConvert.MouseWheel(pos, zDelta);
                    break;
                case MouseEventType.MButtonDown:
                    inputConvert.MouseClick(true, (int)MouseKey.M_Middle);
                    break;
                case MouseEventType.MButtonUp:
                    inputConvert.MouseClick(false, (int)MouseKey.M_Middle);
                    break;
            }
        }

        public void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Every key-up is forwarded, including F1, F2 and Escape, whose key-down was handled
            // above.
            inputConvert.KeyEvent(sender, e);
        }

        public void SendMouseEvent(int id, Point pos, int action)
        {
            call(id, pos, action);
        }

        public void KeyEvent(object sender, MouseButtonEventArgs e, int key)
        {
            inputConvert.KeyEvent(sender, e, key);
        }

        public void KeyEvent(object sender, KeyEventArgs e)
        {
            inputConvert.KeyEvent(sender, e);
        }

        private void ChangeLanguage(bool isEnabled)
        {
            string lang = isEnabled ? "00000804" : "00000409";
            PostMessage(0xFFFF, 0x50, IntPtr.Zero, LoadKeyboardLayout(lang, 1));
        }
    }

}
