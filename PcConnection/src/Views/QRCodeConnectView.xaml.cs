/*
 * Code-behind for the QR-code connect page: it binds ScanConnectViewModel and hides the NFC entry
 * when NFC is unavailable. Hyperlinks open through the shell, which uses the default browser.
 */
using PcConnection.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PcConnection.Views
{
    public partial class QRCodeConnectView : UserControl, INavigation
    {
        public QRCodeConnectView()
        {
            InitializeComponent();
            DataContext = new ScanConnectViewModel();
            if (!NfcConnectView.GetNFCState())
            {
                nfcBorder.Visibility = Visibility.Hidden;
            }
        }
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink? hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.AbsoluteUri) { UseShellExecute = true });
            }
        }
    }
}
