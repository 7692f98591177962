/*
 * Search page shown while looking for a phone. It fills a localized guide line, hides the NFC
 * panel when NFC is unavailable, and plays a short staged reveal of three icon pairs. It also
 * opens its hyperlinks with the system's default handler.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using PcConnection.Common;
using PcConnection.ViewModels;

namespace PcConnection.Views
{
    /// <summary>
    /// BleConnectSearchPage.xaml 的交互逻辑
    /// </summary>
    public partial class BleConnectSearchPage : UserControl
    {
        public BleConnectSearchPage()
        {
            InitializeComponent();
            SearchPhoneGuidingTex3.Text = MultiLanguageManage.GetString("SearchPhoneGuidingText_3", MultiLanguageManage.GetString("MainTitleText"));
            // Not awaited, so the constructor returns at once and the reveal continues on the UI
            // thread after each delay.
            WaitAnimationCpmplete();
            if (!NfcConnectView.GetNFCState()) { nfcBorder.Visibility= Visibility.Collapsed; }
        }

        async Task WaitAnimationCpmplete()
        {
            L_icon1.Visibility = Visibility.Collapsed;
            R_icon1.Visibility = Visibility.Collapsed;

            L_icon2.Visibility = Visibility.Collapsed;
            R_icon2.Visibility = Visibility.Collapsed;

            L_icon3.Visibility = Visibility.Collapsed;
            R_icon3.Visibility = Visibility.Collapsed;

            // Example timing: all six icons start hidden, the first pair appears after 1000 ms,
            // the second 70 ms later, and the third 70 ms after that, about 1140 ms in all.
            await Task.Delay(1000);
            L_icon1.Visibility = Visibility.Visible;
            R_icon1.Visibility = Visibility.Visible;

            await Task.Delay(70);

            L_icon2.Visibility = Visibility.Visible;
            R_icon2.Visibility = Visibility.Visible;

            await Task.Delay(70);

            L_icon3.Visibility = Visibility.Visible;
            R_icon3.Visibility = Visibility.Visible;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if(sender is Hyperlink link)
            {
                // UseShellExecute lets the shell open the link's absolute URI with its default
                // handler.
                Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri) { UseShellExecute = true });
            }
        }
    }
}
