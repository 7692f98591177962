/*
 * Runs a top bar for immersion mode whose visibility follows the mouse. A thread-pool timer polls
 * the cursor every 500 ms after a 1 s delay. It shows the bar when the cursor sits in the top 40
 * pixels or moves, and hides it after about seven still polls. Visibility changes are marshalled
 * to the UI thread, and hiding hands activation back to the owner window. A companion
 * QuickManuView is built in immersion layout and is shown or hidden along with this window. Its
 * buttons report Minimized, Normal or Maximized through WindowStateChanged, and SetOwner must run
 * before Show because Show and hiding both dereference Owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EVROLIN.Views
{
    /// <summary>
    /// ImmersionWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImmersionWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        //关闭画面计时器
        private Timer timer;
        /// <summary>
        /// Invoked with Minimized by one button, with Normal when leaving immersion, and with
        /// Maximized when the window closes through its Closed handler.
        /// </summary>
        public Action<WindowState> WindowStateChanged;

        private QuickManuView manuView;
        public ushort CastWindowId { get; set; }

        #region 摇杆信息
        //鼠标连续静止的检测次数
        private int mouseStaticCount = 7;
        #endregion

        public ImmersionWindow(string appName, bool _isMainScreen)
        {
            InitializeComponent();
            this.Loaded += ImmersionWindow_Loaded;

            this.ShowInTaskbar = false;
            Top = 0;
            Left = 0;
            // The bar spans the work area's width and starts at the screen's top-left corner.
            Width = SystemParameters.WorkArea.Width;

            this.DataContext = this;
            appNameText.Text = appName;

            // The first poll comes after 1000 ms and then every 500 ms on a thread-pool thread,
            // which is why SetVisibility goes through the Dispatcher.
            timer = new Timer(OnTimer, null, 1000, 500);
            this.Closed += ImmersionWindow_Closed;

            // The menu is built in immersion layout: a horizontal bar at the bottom of the primary
            // screen.
            manuView = new QuickManuView(_isMainScreen, true);
            this.IsVisibleChanged += ImmersionWindow_IsVisibleChanged;
        }

        private void ImmersionWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any exception from showing or hiding the menu is swallowed.
            try
            {
                if (this.IsVisible)
                {
                    manuView.Show();
                }
                else
                {
                    manuView.Hide();
                }
            }
            catch
            {
            }
        }

        private void ImmersionWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Visible;
            manuView.Visibility = Visibility.Visible;
        }

        public void SetOwner(Window window)
        {
            Owner = window;
            // Puts the menu's bottom edge at the owner's height. For example, an owner 1080 high
            // and a 55-high menu give Top 1025, and both windows then belong to the owner.
            manuView.Top = window.Height - manuView.Height;
            manuView.Owner = window;
        }
        public void Show()
        {
            base.Show();
            // Gives activation back to the owner so that the bar appearing does not take input
            // away from it.
            Owner.Activate();
        }

        // The bar is shown at once (Show, ImmersionWindow_Loaded), so it starts as visible.
        private bool isVisible = true;

        private void SetVisibility(bool isShow)
        {
            // Only a real change is dispatched, so repeated polls with the same result cost
            // nothing. The comparison uses this field, not the window's IsVisible.
            if (isVisible != isShow)
            {
                isVisible = isShow;
                this.Dispatcher.Invoke(() =>
                {
                    if (isVisible)
                    {
                        this.Visibility = Visibility.Visible;
                        
                    }
                    else
                    {
                        this.Visibility = Visibility.Hidden;
                        // Hiding returns activation to the owner window.
                        Owner.Activate();
                    }
                });
            }
        }

        private void ImmersionWindow_Closed(object sender, EventArgs e)
        {
            WindowStateChanged?.Invoke(WindowState.Maximized);
            timer?.Dispose();
        }

        //判断摇杆活动状态以及获取摇杆坐标
        private POINT lastPOINT;
        private void OnTimer(object o)
        {
            POINT p = new POINT();
            if (!GetCursorPos(out p))
            {
                return;
            }

            // The first successful poll only seeds lastPOINT. A cursor resting exactly at (0,0)
            // keeps re-seeding and changes nothing.
            if (lastPOINT.X == 0 && lastPOINT.Y == 0)
            {
                lastPOINT = p;
                return;
            }

            // A Y from 0 to 39 is the top strip. The bar is forced visible, and neither lastPOINT
            // nor the counter is touched.
            if (p.Y > -1 && p.Y < 40)
            {
                SetVisibility(true);
                return;
            }

            bool isStatic = p.X == lastPOINT.X && p.Y == lastPOINT.Y;
            lastPOINT = p;
            if (isStatic)
            {
                // Capped at 100 so the count stops growing while the mouse rests.
                if (mouseStaticCount < 100)
                {
                    mouseStaticCount++;
                }
            }
            else
            {
                mouseStaticCount = 0;
            }

            // The counter starts at 7, so the first still poll hides the bar at once. After any
            // movement it takes seven still polls, about 3.5 s, to hide it again.
            if (mouseStaticCount >= 7)
            {
                SetVisibility(false);
            }
            else if (!isStatic)
            {
                SetVisibility(true);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            WindowStateChanged?.Invoke(WindowState.Minimized);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Unhooked first so that leaving immersion reports only Normal, not also the Maximized
            // that the Closed handler would send.
            this.Closed -= ImmersionWindow_Closed;
            WindowStateChanged?.Invoke(WindowState.Normal);
            timer?.Dispose();

            manuView.Close();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var wndHelper = new System.Windows.Interop.WindowInteropHelper(this);
            IntPtr hwnd = wndHelper.Handle;
            var extendedStyle = GetWindowLong(hwnd, (int)GetWindowLongFields.GWL_EXSTYLE);
            // Adds WS_EX_TOOLWINDOW and clears WS_EX_APPWINDOW, which keeps the window off the
            // taskbar and out of the Alt+Tab list.
            SetWindowLong(hwnd, (int)GetWindowLongFields.GWL_EXSTYLE, (extendedStyle |
                 (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW) & ~(int)ExtendedWindowStyles.WS_EX_APPWINDOW);
        }

        /// <summary>
        /// Sequential layout matches the two-int Win32 POINT that GetCursorPos fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
            public int X;
            public int Y;
        }

        #region Windows函数
        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool GetCursorPos(out POINT pt);
        #endregion

        /// <summary>
        /// Convenience form that ignores the BOOL result of the native call.
        /// </summary>
        public static ImmersionWindow.POINT GetCursorPos()
        {
            POINT p = new POINT(0, 0);
            GetCursorPos(out p);
            return p;
        }
    }
}
