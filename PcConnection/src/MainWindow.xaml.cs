/*
 * Code-behind for the main window. It registers the window with MainWindowStateManager and then
 * runs the board permission check. Only if that check passes does the window get its view model,
 * an activation hook and right-to-left layout for RTL languages.
 */
using WebPWrapper;
using PcConnection.ViewModels;
using PcConnection.Views;
using SharedClass;
using System;
using System.Windows;
using PcConnection.Common;

namespace PcConnection
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            MainWindowStateManager.Instance.Init(this);

            // When the check fails, the window is left with no DataContext and no Activated
            // handler.
            if (!StartupManager.GetPermission())
                return;

            DataContext = new MainViewModel();
            Activated += MainWindow_Activated;

            if (MultiLanguageManage.IsRightToLeft())
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
        }

        private void MainWindow_Loaded1(object sender, RoutedEventArgs e)
        {
            if (StartupManager.GetPrivacyAgreement())
                MainWindowStateManager.Instance.SetMainWindowState(MainWindowStateManager.State.Normal);

            Loaded -= MainWindow_Loaded1;
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            App.MainWindowActivatedChanged?.Invoke(true);
        }
    }
}
