/*
 * Hosts one phone video stream in a WPF window. Once the window handle exists, the SDK preview is
 * set up on it and a GameKeyMapHelper is built around that preview. Key-downs go to the helper
 * while the front app is a game. Otherwise they are matched against the shortcut table and turned
 * into Android key codes, SDK shortcut types or volume changes. A QuickManuView stays docked at
 * the right edge and follows every move and resize, and maximizing swaps it for an ImmersionWindow
 * until the bar asks to leave. Opening and closing are reported to ProcessCallServerProxy.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using EVROLIN.CastViews;
using EVROLIN.CppInterface;
using EVROLIN.FilesTransfer;
using EVROLIN.Views;
using PreviewCli;

namespace EVROLIN.MirrorViews
{
    /// <summary>
    /// Shows one of the phone's video streams: the SDK draws it into this window's handle. Keys go
    /// to the shortcut keys, or to the game key mapping while a game is in front; dropped files go
    /// to the phone. Maximizing enters immersion mode (borderless, with the auto-hiding bar).
    /// </summary>
    public class CastWindow : Window, ICastWindow, IGameKeyMap
    {
        // UIBC message carrying one Android key code (a byte). The id is assumed: the SDK's
        // definitions are not in this tree, and GameKeyMapHelper names only 4100 (GameKeymapEvent).
        private const int VirtualKeyMessage = 4097;

        private readonly TccpVideoProxy video;
        private readonly bool isMainScreen;
        private readonly Preview preview = new Preview();
        private readonly QuickManuView manuView;
        /// <summary>
        /// Zero until OnSourceInitialized; the resize handler waits for it to be set.
        /// </summary>
        private IntPtr previewHandle;
        /// <summary>
        /// Null until OnSourceInitialized; ContentChanged and OnToggleDisplayStatus skip it until
        /// then.
        /// </summary>
        private GameKeyMapHelper gameKeyMapHelper;
        /// <summary>
        /// Non-null only while immersion mode is on; OnStateChanged checks it so that a second
        /// Maximized change builds no second bar.
        /// </summary>
        private ImmersionWindow immersionWindow;
        private string appName = string.Empty;
        /// <summary>
        /// Set in OnClosing so that the bar's close report does not call Close a second time.
        /// </summary>
        private bool isClosing;

        public CastWindow(TccpVideoProxy tccpVideoProxy, bool _isMainScreen)
        {
            video = tccpVideoProxy;
            isMainScreen = _isMainScreen;
            Title = "SL";
            Background = Brushes.Black;
            AllowDrop = true;
            // Sizes the window before it is shown, from the stream's first resolution;
            // VideoConfigChange resizes it later through SetVideoSize. The menu's reparent command
            // below reads previewHandle only when it runs, so it gets the handle set in
            // OnSourceInitialized.
            SetVideoSize(video.wWidth, video.wHeight);
            // 重连: mode 0 and this window's own port as toPort are assumed; the SDK's definitions
            // are not in this tree.
            manuView = new QuickManuView(isMainScreen) { VideoId = video.wPort, SeparationAppCommand = () => preview.ReparentPreviewContentProxy(previewHandle, 0, video.wPort) };
        }

        /// <summary>
        /// The window keeps the stream's aspect at 80 % of the work area's height.
        /// </summary>
        public void SetVideoSize(uint width, uint height)
        {
            // Example: a work area 1040 px high and a 1080×2340 stream give Height 832 and Width
            // 832 × 1080 / 2340 ≈ 384.
            Height = SystemParameters.WorkArea.Height * 0.8;
            Width = Height * width / height;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The handle exists only from here on, so the preview, which draws into it, can't be
            // set up in the constructor.
            var hwnd = new WindowInteropHelper(this).Handle;
            // The stream's address "<ip>:<port>" is assumed; the SDK's definitions are not in this tree.
            previewHandle = preview.SetupPreviewProxy($"{AppSettings.RemoteIp}:{video.wPort}", video.wWidth, video.wHeight, 0, 0, 0, hwnd);
            // The helper gets the preview and this window as its screen view, so it can focus this
            // window, switch its IME and convert points to screen coordinates.
            gameKeyMapHelper = new GameKeyMapHelper(new ScreenViewProxy
            {
                Preview = preview,
                PreviewHandle = previewHandle,
                Handle = hwnd,
                GetWindow = () => this,
                GetScreenView = () => this,
                PointToScreen = PointToScreen,
            });
            // The menu becomes an owned window, so WPF keeps it above this one and minimizes and
            // closes it together with this window.
            manuView.Owner = this;
            manuView.Show();
            // Passes the stream's current navigation mode and the window's bottom edge to the
            // menu.
            UpdateNavigationMode(video.currentNavMode);
            ProcessCallServerProxy.Instance.CastWindowStateChanged(true);
            if (isMainScreen)
            {
                ProcessCallServerProxy.Instance.MainScreenStateChanged(true);
            }
        }

        private void PlaceManuView()
        {
            manuView.Left = Left + ActualWidth;
            // Docks the menu just outside the right edge, with its bottom 10 px above the window's
            // bottom; for example, Left 100 and width 384 put it at x 484.
            manuView.Top = Top + ActualHeight - manuView.Height - 10;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Size changes before the preview exists are ignored; after that, the SDK is told to
            // fit the picture to the new size and the menu follows.
            if (previewHandle != IntPtr.Zero)
            {
                preview.UpdateSizePreviewProxy(previewHandle);
                PlaceManuView();
            }
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            PlaceManuView();
        }

        public void UpdateNavigationMode(int navMode)
        {
            manuView.UpdateNavigationMode(navMode, Top + ActualHeight);
        }

        public void ContentChanged(DisplayContentChangedProxy content)
        {
            // The app name is kept for the immersion bar built on the next maximize.
            appName = content.appName;
            Title = content.appName;
            manuView.ReparentButtonStateChanged(content.canReparent);
            // Null-conditional because content reports can arrive before OnSourceInitialized has
            // built the helper.
            gameKeyMapHelper?.ContentChanged(content);
        }

        public void OnToggleDisplayStatus(ToggleDisplayStatusProxy status)
        {
            gameKeyMapHelper?.OnToggleDisplayStatus(status);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // In a game, every key-down goes to the key mapping and no shortcut applies; Handled
            // is left to the helper.
            if (gameKeyMapHelper.AppType == (int)AppType.APP_TYPE_GAME)
            {
                gameKeyMapHelper.Window_PreviewKeyDown(this, e);
                return;
            }
            // Alt combinations arrive as Key.System, so the real key is taken from SystemKey.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Handled is set only for a key that the shortcut table maps, so other keys keep
            // routing through WPF.
            e.Handled = ApplyShortcutKey(new ShortcutKeyModel { Modifiers = Keyboard.Modifiers, Key = key });
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            // Key-ups go to the helper whatever the front app is, unlike key-downs.
            gameKeyMapHelper.Window_PreviewKeyUp(this, e);
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            // The right mouse button can be bound to a shortcut; when it is, the click is
            // swallowed.
            e.Handled = ApplyShortcutKey(new ShortcutKeyModel { RightButton = true });
        }

        /// <summary>
        /// sendShortcutType: 3 screenshot as the quick menu sends it; 1 control center,
        /// 2 notification center and 4 screen recording are assumed.
        /// </summary>
        private bool ApplyShortcutKey(ShortcutKeyModel keyModel)
        {
            // Any action without a case below, SplitLine included, returns false and leaves the
            // input unhandled.
            var action = ShortcutKeyMapping.Instance.GetKeyAction(keyModel);
            var tccpProxy = DependencyInjector.Retrieve<TccpProxy>();
            switch (action)
            {
                case ShortcutKeyAction.HomeKey: ClickVirtualButton(3); break;
                case ShortcutKeyAction.BackKey: ClickVirtualButton(4); break;
                case ShortcutKeyAction.MultitaskingView: ClickVirtualButton(187); break;
                case ShortcutKeyAction.ControlCenter: tccpProxy.sendShortcutType(1, video.wPort); break;
                case ShortcutKeyAction.NotificationCenter: tccpProxy.sendShortcutType(2, video.wPort); break;
                case ShortcutKeyAction.ScreenCapture: tccpProxy.sendShortcutType(3, video.wPort); break;
                case ShortcutKeyAction.Recorded: tccpProxy.sendShortcutType(4, video.wPort); break;
                case ShortcutKeyAction.MirrorMute: CastAudio.SwitchMute(); break;
                // Volume keys change the mirrored audio in steps of 10, up or down.
                case ShortcutKeyAction.MirrorVolumeIncrease: CastAudio.ChangeVolume(10); break;
                case ShortcutKeyAction.MirrorVolumeDecrease: CastAudio.ChangeVolume(-10); break;
                default: return false;
            }
            return true;
        }

        public void ClickVirtualButton(byte key)
        {
            // The SDK takes the key code through a pointer, so the code is written into a one-byte
            // unmanaged buffer, which is freed as soon as the send returns.
            IntPtr ptr = Marshal.AllocHGlobal(1);
            Marshal.WriteByte(ptr, key);
            preview.SendPreviewUIBCMessageProxy(previewHandle, VirtualKeyMessage, ptr);
            Marshal.FreeHGlobal(ptr);
        }

        public void SetInputImeState(bool isEnabled)
        {
            InputMethod.SetIsInputMethodEnabled(this, isEnabled);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Only file lists are sent; text or any other dropped data is ignored.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files)
            {
                FileTransferDispatcher.Instance.SendFileToPhone(files.ToList());
            }
        }

        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            // The null check keeps one bar per immersion: further Maximized changes while it is
            // open do nothing.
            if (WindowState == WindowState.Maximized && immersionWindow == null)
            {
                // The window goes borderless while maximized, and the bar takes the hidden menu's
                // place.
                WindowStyle = WindowStyle.None;
                manuView.Hide();
                immersionWindow = new ImmersionWindow(appName, isMainScreen) { CastWindowId = video.wPort };
                // The bar's buttons come back through OnImmersionStateChanged.
                immersionWindow.WindowStateChanged = OnImmersionStateChanged;
                immersionWindow.SetOwner(this);
                immersionWindow.Show();
            }
        }

        /// <summary>
        /// The bar's buttons: minimize, leave immersion (Normal), close (the bar reports Maximized
        /// when it closes).
        /// </summary>
        private void OnImmersionStateChanged(WindowState state)
        {
            switch (state)
            {
                case WindowState.Minimized:
                    // Minimizing keeps immersion: the bar stays and the window stays borderless.
                    WindowState = WindowState.Minimized;
                    break;
                case WindowState.Normal:
                    // The bar is closed and dropped, so the next maximize builds a new one; then
                    // the border and the docked menu come back.
                    immersionWindow.Close();
                    immersionWindow = null;
                    WindowStyle = WindowStyle.SingleBorderWindow;
                    WindowState = WindowState.Normal;
                    manuView.Show();
                    PlaceManuView();
                    break;
                default:
                    // The bar is gone; if this window is already closing, Close is not called
                    // again.
                    immersionWindow = null;
                    if (!isClosing)
                    {
                        Close();
                    }
                    break;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Set before base so that anything raised while closing, such as the bar's close
            // report, sees it.
            isClosing = true;
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The SDK view is closed before the Preview object is disposed.
            preview.CloseViewProxy(previewHandle);
            preview.Dispose();
            // The manager has dropped this window in base.OnClosed; false once none is left.
            ProcessCallServerProxy.Instance.CastWindowStateChanged(CastWindowManager.Instance.HasWindow);
            if (isMainScreen)
            {
                ProcessCallServerProxy.Instance.MainScreenStateChanged(false);
            }
        }
    }
}
