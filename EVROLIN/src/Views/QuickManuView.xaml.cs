/*
 * A quick-menu window whose layout depends on three things: whether it serves the main screen,
 * whether the connected device reports mouse buttons, and whether it runs in immersion mode. Its
 * buttons send virtual key codes either to an owner that implements ICastWindow or to the
 * VirtualButtonCommand callback. They also open one shortcut-settings window at a time and request
 * a shortcut through TccpProxy. On other screens most controls are hidden and the update methods
 * return early. Expanded and collapsed heights differ by 181 in both mouse-button cases.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EVROLIN.CppInterface;
using EVROLIN.MirrorViews;

namespace EVROLIN.Views
{
    /// <summary>
    /// QuickManuView.xaml 的交互逻辑
    /// </summary>
    public partial class QuickManuView : Window
    {
        private bool isMainScreen;
        private ShortcutKeySettingWindow settingWindow;
        public uint VideoId { get; set; }

        public QuickManuView(bool _isMainScreen, bool isImmersionModel = false)
        {
            isMainScreen = _isMainScreen;
            InitializeComponent();

            if (!isMainScreen)
            {
                quickPanel.Visibility = Visibility.Collapsed;
                splitline.Visibility = Visibility.Collapsed;
                btn1.Visibility = Visibility.Collapsed;
                btn2.Visibility = Visibility.Collapsed;
                this.Height = 76;
            }
            else
            {
                // Asks the connection for the device model. When none is returned, hasMouseButton
                // keeps its initializer value true, because field initializers run before the
                // constructor body.
                var deviceModel = CastRpcProxy.GetConnectionDeviceModel();
                if (deviceModel != null)
                {
                    hasMouseButton = deviceModel.HasMouseButton;
                }
                // Without mouse buttons, the screenshot and shortcut buttons are dropped and the
                // window shrinks to 257.
                if (!hasMouseButton)
                {
                    screenshotButton.Visibility = Visibility.Collapsed;
                    shortcutKeyButton.Visibility = Visibility.Collapsed;
                    this.Height = 257;
                }
            }

            //沉浸窗口
            if (isImmersionModel)
            {
                // Immersion mode overrides the earlier layout with a 55-high horizontal bar across
                // the full primary-screen width, pinned to the bottom of the primary screen.
                quickPanel.Visibility = Visibility.Collapsed;
                splitline.Visibility = Visibility.Collapsed;
                backBtn.Margin = new Thickness(0);
                if (isMainScreen)
                {
                    btn1.Margin = new Thickness(0);
                    btn2.Margin = new Thickness(24, 0, 24, 0);
                }
                else
                {
                    btn1.Visibility = Visibility.Collapsed;
                    btn2.Visibility = Visibility.Collapsed;
                }

                this.Height = 55;
                navPanel.Height = this.Height;
                navPanel.Orientation = Orientation.Horizontal;
                navPanel.HorizontalAlignment = HorizontalAlignment.Center;
                this.Width = SystemParameters.FullPrimaryScreenWidth;
                this.Top = SystemParameters.PrimaryScreenHeight - this.Height;
                this.Background = Brushes.White;
                this.Left = 0;
            }

        }

        private bool hasMouseButton = true;
        /// <summary>
        /// 重连按钮状态改变
        /// </summary>
        public void ReparentButtonStateChanged(bool showReparentButton)
        {
            if (!isMainScreen)
            {
                return;
            }
            // Enables or disables the button rather than hiding it.
            reparentButton.IsEnabled = showReparentButton;
        }

        /// <summary>
        /// 导航栏模式更新
        /// </summary>
        /// <param name="navMode">0:收起 1:展开</param>
        public void UpdateNavigationMode(int navMode, double ownerBotton)
        {
            if (!isMainScreen)
            {
                return;
            }
            if (navMode == 0)
            {
                navPanel.Visibility = Visibility.Collapsed;
                // Collapsed height is 180 with mouse buttons and 76 without; expanded height is
                // 361 or 257.
                this.Height = hasMouseButton ? 180 : 76;
            }
            else
            {
                navPanel.Visibility = Visibility.Visible;
                this.Height = hasMouseButton ? 361 : 257;
            }
            // Keeps a 10-unit gap above the owner's bottom. For example, an owner bottom of 1000,
            // expanded with mouse buttons, gives Top 629.
            this.Top = ownerBotton - this.Height - 10;
        }

        /// <summary>
        /// 快捷键设置
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only one settings window exists at a time. A second click brings it forward, and its
            // Closed event clears the field so the next click creates a new one.
            if (settingWindow != null)
            {
                settingWindow.Activate();
            }
            else
            {
                settingWindow = new ShortcutKeySettingWindow();
                settingWindow.Closed += (ss, ee) =>
                {
                    settingWindow = null;
                };
                settingWindow.Show();
            }

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The owner takes priority; the callback runs only when the owner is not an
            // ICastWindow.
            if (Owner is ICastWindow castWindow)
            {
                castWindow.ClickVirtualButton(187);
                return;
            }
            VirtualButtonCommand?.Invoke(187);
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (Owner is ICastWindow castWindow)
            {
                castWindow.ClickVirtualButton(3);
                return;
            }
            VirtualButtonCommand?.Invoke(3);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (Owner is ICastWindow castWindow)
            {
                castWindow.ClickVirtualButton(4);
                return;
            }
            VirtualButtonCommand?.Invoke(4);
        }

        /// <summary>
        /// Receives the virtual key code when the owner cannot handle it.
        /// </summary>
        public Action<byte> VirtualButtonCommand { get; set; }
        /// <summary>
        /// 重连按钮
        /// </summary>
        public Action SeparationAppCommand { get; set; }
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            SeparationAppCommand?.Invoke();
        }

        private async void Button_Click_5(object sender, RoutedEventArgs e)
        {
            var button = (sender as Button);
            // Disabled for 500 ms so that rapid clicks cannot queue repeated requests.
            button.IsEnabled = false;
            CppInterface.TccpProxy tccpProxy = DependencyInjector.Retrieve<CppInterface.TccpProxy>();
            // Sends the VideoId that the caller assigned to this window.
            tccpProxy.sendShortcutType(3, this.VideoId);
            await Task.Delay(500);
            button.IsEnabled = true;
        }
    }
}
