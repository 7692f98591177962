/*
 * Code-behind for the main window's custom title bar. Dragging anywhere on it moves the window,
 * and the minimize button goes through MainWindowStateManager. The close button hides the window
 * instead of exiting.
 */
using PcConnection.Common;
using PcConnection.ViewModels;
using SharedClass;
using SharedClass.RPC;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PcConnection.Views
{
    /// <summary>
    /// MainHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class MainHeaderView : UserControl
    {
        public MainHeaderView()
        {
            InitializeComponent();
            // Skipping the drag hook in the designer keeps the design surface from calling into
            // Application.Current.MainWindow.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                MouseLeftButtonDown += MainHeaderView_MouseLeftButtonDown;

            }
        }

        private void MainHeaderView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.MainWindow.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // State 3 hides the window and removes it from the taskbar. When no screen link is
            // open, Wi-Fi Direct is also stopped through the server RPC.
            MainWindowStateManager.Instance.SetMainWindowState(3);
            if (!ScreenLinkManager.Instance.IsOpen)
            {
                RpcService.Instance.GetRpcService<IServerRpc>().StopWifiDirect();
            }
        }
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindowStateManager.Instance.SetMainWindowState(2);
        }

        private void WindowStateButton_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void UserControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
