/*
 * Code-behind for the side toolbar and its "more" menu. Its buttons copy a share link, show the
 * app's file version, open the settings dialog, and ask the cast service to reopen the main
 * screen. A marker file beside the executable decides whether the instant-transfer button appears.
 */
using PcConnection.Common;
using PcConnection.ViewModels;
using SharedClass;
using SharedClass.RPC;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PcConnection.Views
{
    /// <summary>
    /// MainSideToolbarView.xaml 的交互逻辑
    /// </summary>
    public partial class MainSideToolbarView : UserControl
    {
        public MainSideToolbarView()
        {
            InitializeComponent();
            // Only the file's presence under the application base directory matters; its contents
            // are never read.
            if (File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransferSign")))
            {
                InstantTransfer_Avalible();
            }
        }



        private void Instance_DetectedNewVersion()
        {
            // Marshalled through the Dispatcher so it can be called from any thread.
            Dispatcher.Invoke(() =>
            {
                mark.Visibility = Visibility.Visible;
            });
        }


        private void InstantTransfer_Avalible()
        {
            Dispatcher.Invoke(() =>
            {
                InstantTransferButton.Visibility = Visibility.Visible;
            });
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking moreBtn closes the menu before the action runs.
            moreBtn.IsChecked = false;
            // Clipboard.SetText can throw when another process holds the clipboard. The failure is
            // logged and the confirmation is still shown.
            try
            {
                Clipboard.SetText("https://share.example/");
            }
            catch (Exception ex)
            {
                Log.Error("Clipboard.SetText()", ex);
            }
            MessageBoxSingle.Show(MultiLanguageManage.GetString("CopiedShareLinkMessageBoxText"));
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            moreBtn.IsChecked = false;
            // Reads the FileVersion resource of the running process's main module file.
            MessageBoxSingle.Show(MultiLanguageManage.GetString("VersionNumberText") + ":" + FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess()?.MainModule?.FileName)?.FileVersion);
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

            // Shown modally and owned by the main window, so it stays above it.
            new SettingsPage { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            //重连
            RpcService.Instance.GetRpcService<ICastRpc>().ReopenMainScreen();
        }
    }
}
