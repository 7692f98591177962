/*
 * NFC connection page. It plays a looping frame animation from the shared IWebpAnimation service
 * and has buttons to switch to the QR-code or BLE views. The animation runs on a background task
 * until AnimationCTS is cancelled, either by the view model's CancelAnimation event or by the
 * finalizer. GetNFCState runs an external helper once and caches whether it exited with code 1.
 */
using Microsoft.Extensions.Hosting;
using PcConnection.Common;
using PcConnection.ViewModels;
using PcConnection.Views;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.Views
{
    /// <summary>
    /// NfcConnectView.xaml 的交互逻辑
    /// </summary>
    public partial class NfcConnectView : UserControl,INavigation
    {
        CancellationTokenSource AnimationCTS = new CancellationTokenSource();

        public NfcConnectView()
        {
            InitializeComponent();
            DataContext = new PcConnection.ViewModels.NFCConnectViewModel();
            var model = DataContext as NFCConnectViewModel;
            // The view model stops the animation by raising CancelAnimation.
            model.CancelAnimation += AnimationCTS.Cancel;

            Task.Factory.StartNew(() =>
            {
                var webpAniClass = DIService.GetService<IWebpAnimation>();
                int currentFrame = 0;
                // Polls every 200 ms until the NFC frames have been loaded.
                while (!webpAniClass.isFramesNFCLoaded)
                {
                    Task.Delay(200).Wait();
                }
                // Frame count is read after the loaded flag is set, so it counts the complete list.
                var frameCount = webpAniClass.webpFramesNFC.Count;
                while (!AnimationCTS.IsCancellationRequested)
                {
                    // Wraps to frame 0 after the last frame; with 60 frames, the index runs 0 to
                    // 59 and then restarts.
                    if(currentFrame==frameCount)
                        currentFrame = 0;
                    // About 12 ms between frames, plus the time the dispatch takes.
                    Task.Delay(12).Wait();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Converts and assigns each frame on the UI thread, since nfcImage belongs
                        // to it. Invoke holds the loop until the assignment is done.
                        nfcImage.Source = webpAniClass.BitmapToBitmapImage(webpAniClass.webpFramesNFC[currentFrame].Bitmap);
                    });
                    currentFrame++;
                }
            }, AnimationCTS.Token);
        }

        ~NfcConnectView()
        {
            // Cancels the animation loop when the view is finalized.
            AnimationCTS.Cancel();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DIService.GetService<INavigationFrame>().Navigation<QRCodeConnectView>();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DIService.GetService<INavigationFrame>().Navigation<BleConnectView>();
        }

        /// <summary>
        /// Stays null until the helper has run. A failed launch leaves it null, so the next call
        /// tries again.
        /// </summary>
        static bool? NfcState;
        public static bool GetNFCState()
        {
            if (!NfcState.HasValue)
            {
                try
                {
                    // Blocks the caller until NFCEvent.exe exits. Exit code 1 is cached as true,
                    // and any other code as false.
                    var process = Process.Start("NFCEvent.exe");
                    process.WaitForExit();
                    NfcState = process.ExitCode == 1;
                }
                catch
                {

                }
            }
            if (!NfcState.HasValue)
            {
                return false;
            }
            return NfcState.Value;
        }
    }
}
