/*
 * Connects a screen preview to GameKeyMapWnd for game key mapping. Key events are passed on only
 * while the current content's app type is the game type, which ContentChanged keeps up to date;
 * leaving that type stops the key map window. Mouse events that GameKeyMapWnd reports through its
 * callback are packed into a GameKeymapEvent in unmanaged memory and sent through the preview with
 * message id 4100. ScreenViewProxy bundles the preview object, handles and delegates given to
 * GameKeyMapWnd.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace EVROLIN.Views
{
    public class GameKeyMapHelper
    {
        private GameKeyMapWnd gameKeyMapWnd;

        private ScreenViewProxy screenViewProxy;
        /// <summary>
        /// Stays at its default of 0 until the first ContentChanged call.
        /// </summary>
        public int AppType { get; private set; }
        public GameKeyMapHelper(ScreenViewProxy _screenViewProxy)
        {
            screenViewProxy = _screenViewProxy;
            gameKeyMapWnd = new GameKeyMapWnd(_screenViewProxy);
            // Mouse actions from the key map window come back through SendMouseEvent.
            gameKeyMapWnd.call += new SendMouseEventCallback(SendMouseEvent);
        }

        private void SendMouseEvent(int id, Point pos, int action)
        {
            SharedClass.Log.Debug($"SendMouseEvent: id {id} pos: {pos} action: {action}", ConsoleColor.DarkMagenta);
            // Point coordinates go into the ratio fields as they are, and zDelta is always 0.
            var mouseEvent = new GameKeymapEvent()
            {
                id = id,
                xRatio = pos.X,
                yRatio = pos.Y,
                zDelta = 0,
                action = action
            };

            // The buffer is sized from the marshalled struct and freed right after the send
            // returns, so the pointer is only valid during that call.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(mouseEvent));
            // fDeleteOld is false because the buffer was just allocated and holds no earlier
            // structure.
            Marshal.StructureToPtr(mouseEvent, ptr, false);
            screenViewProxy.Preview.SendPreviewUIBCMessageProxy(screenViewProxy.PreviewHandle, 4100, ptr);
            Marshal.FreeHGlobal(ptr);
        }


        /// <summary>
        /// Returns milliseconds since system start as a 64-bit value.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern Int64 GetTickCount64();

        public void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (AppType == (int)EVROLIN.AppType.APP_TYPE_GAME)
            {
                gameKeyMapWnd.Window_PreviewKeyDown(sender, e);
            }
        }

        public void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (AppType == (int)EVROLIN.AppType.APP_TYPE_GAME)
            {
                gameKeyMapWnd.Window_PreviewKeyUp(sender, e);
            }
        }

        public void ContentChanged(PreviewCli.DisplayContentChangedProxy displayContent)
        {
            // The key map window is stopped before the new content is passed on, and AppType is
            // stored on both paths.
            if (displayContent.appType != (int)EVROLIN.AppType.APP_TYPE_GAME)
            {
                this.AppType = displayContent.appType;
                gameKeyMapWnd.StopGameKeyMapWnd();
            }
            this.AppType = displayContent.appType;

            // Every content change is forwarded, whether or not it is a game.
            gameKeyMapWnd.UpDateContentChanged(displayContent);
        }
        public void OnToggleDisplayStatus(PreviewCli.ToggleDisplayStatusProxy status)
        {
            gameKeyMapWnd.OnToggleDisplayStatus(status);
        }
    }

    public class ScreenViewProxy
    {
        public PreviewCli.Preview Preview { get; set; }
        public IntPtr PreviewHandle { get; set; }
        public IntPtr Handle { get; set; }


        /// <summary>
        /// Delegates let the key map window get the window, view and screen point conversion when
        /// it needs them.
        /// </summary>
        public Func<Window> GetWindow { get; set; }
        public Func<IGameKeyMap> GetScreenView { get; set; }
        public Func<System.Windows.Point, System.Windows.Point> PointToScreen { get; set; }
    }
}
