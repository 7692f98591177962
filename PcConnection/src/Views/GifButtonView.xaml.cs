/*
 * Shows two animated toggles, one for screen mirroring and one for hotspot sharing, whose icons
 * are WebP frames provided by the shared IWebpAnimation service. Hovering a toggle plays its
 * frames once on a worker thread that pushes each frame to the UI dispatcher, with per-button
 * flags preventing overlap. Mirroring is driven by the cast process over RPC: a click requests a
 * reopen, and the check state follows the state reported back. The hotspot toggle first asks the
 * phone link for permission, then calls a local system service through a shared gRPC client, and
 * restores the button after a pause.
 */
using PcConnection.Common;
using PcConnection.ViewModels;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Grpc.Core;

using WebPWrapper;

namespace PcConnection.Views
{
    /// <summary>
    /// GifButtonView.xaml 的交互逻辑
    /// </summary>
    public partial class GifButtonView : UserControl
    {
        /// <summary>
        /// The frame lists are loaded elsewhere and must hold at least one frame each, because the
        /// constructor calls Last() on them.
        /// </summary>
        private PcConnection.ViewModels.IWebpAnimation webpAnimation = DIService.GetService<PcConnection.ViewModels.IWebpAnimation>();
        /// <summary>
        /// The enter flag is cleared on mouse leave, and the play flag when a playback ends. A new
        /// playback starts only when both are false, so one hover plays the animation once and
        /// playbacks never overlap.
        /// </summary>
        private bool isMouseEnterMirror;
        private bool isAnimationPlayMirror;

        private bool isMouseEnterHotspot;
        private bool isAnimationPlayHotspot;
        private bool lastCastState;
        public GifButtonView()
        {
            InitializeComponent();
            // This is an assignment, not +=, so it replaces any earlier callback; only the latest
            // instance receives cast-window updates.
            ClientRpcProxy.Instance.OnCastWindowStateChanged = Instance_OnCastWindowStateChanged;

            //通过USB连接的不显示热点
            if (ScreenLinkManager.Instance.LastLinkType == ScreenLinkManager.LinkTypes.USB)
            {
                hotspotButton.Visibility = Visibility.Hidden;
                skImage1.Visibility = Visibility.Hidden;
            }

            MirroringButton.IsChecked = false;
            // Both icons start on their final frame, so before any hover they show the finished
            // image.
            skImage.Source = BitmapToBitmapImage(webpAnimation.webpFramesMirror.Last().Bitmap);
            skImage1.Source = BitmapToBitmapImage(webpAnimation.webpFramesHotspot.Last().Bitmap);
        }

        private void Instance_OnCastWindowStateChanged(bool isopen)
        {
            lastCastState = isopen;
            // Runs the change on the button's dispatcher thread, where WPF controls must be
            // updated.
            MirroringButton.Dispatcher?.Invoke(() =>
            {
                MirroringButton.IsChecked = isopen;
            });
        }

        /// <summary>
        /// Asks the cast process to open or close its window; the check state follows its
        /// CastWindowStateChanged report.
        /// </summary>
        private void MirroringButton_Click(object sender, RoutedEventArgs e)
        {
            SharedClass.RpcService.Instance.GetRpcService<SharedClass.RPC.ICastRpc>().ReopenMainScreen();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isMouseEnterMirror || isAnimationPlayMirror)
            {
                return;
            }

            isMouseEnterMirror = true;
            isAnimationPlayMirror = true;
            // Each Invoke is synchronous, so a frame is converted and shown before the loop moves
            // on, and the captured i is still the current index.
            Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < webpAnimation.webpFramesMirror.Count; i++)
                {
                    Task.Delay(1).Wait();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        skImage.Source = BitmapToBitmapImage(webpAnimation.webpFramesMirror[i].Bitmap);
                        return skImage.Source;
                    });

                }
            }).ContinueWith(t =>
            {
                // ContinueWith without options runs whether the loop finishes or throws, so the
                // next hover can always start a new playback.
                isAnimationPlayMirror = false;
            });
        }

        private void Grid_MouseEnter_1(object sender, MouseEventArgs e)
        {
            if (isMouseEnterHotspot || isAnimationPlayHotspot)
            {
                return;
            }

            isMouseEnterHotspot = true;
            isAnimationPlayHotspot = true;
            // Same playback as the mirror button, using the hotspot frames, skImage1 and its own
            // pair of flags.
            Task.Factory.StartNew(() =>
            {

                for (int i = 0; i < webpAnimation.webpFramesHotspot.Count; i++)
                {
                    Task.Delay(1).Wait();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        skImage1.Source = BitmapToBitmapImage(webpAnimation.webpFramesHotspot[i].Bitmap);
                        return skImage1.Source;
                    });

                }
            }).ContinueWith(t => { isAnimationPlayHotspot = false; });
            
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Stays disabled until the background work finishes, so a second click cannot start
            // another request.
            hotspotButton.IsEnabled = false;
            // The click has already flipped IsChecked, so this is the state the user asked for.
            bool isOpen = hotspotButton.IsChecked.GetValueOrDefault();
            Task.Run(() =>
             {
                 // Stays false when either call throws, so an exception ends with the button
                 // unchecked.
                 bool connectResult = false;
                 // The phone side is asked first; the hotspot is turned on only when both isOpen
                 // and the grant are true, and every other case takes the turn-off branch.
                 var shareGranted = ScreenLinkManager.Instance.SendNetworkShareRequest(isOpen);
                 if (isOpen && shareGranted)
                 {
                     try
                     {
                         var opResult = SystemServiceClient.TurnOnHotspot(new TurnOnHotspotRequest
                         {
                             Ip = ScreenLinkManager.Instance.ConnectIp
                         });
                         connectResult = opResult.Success;
                     }
                     catch (Exception ex)
                     {
                         SharedClass.Log.Error(ex);
                     }
                 }
                 else
                 {
                     try
                     {
                         var opResult = SystemServiceClient.TurnOffHotspot(new TurnOffHotspotRequest());
                         // A refused request to turn on counts as a failure even when the turn-off
                         // succeeds, so the button is unchecked.
                         connectResult = opResult.Success && !isOpen;
                     }
                     catch (Exception ex)
                     {
                         SharedClass.Log.Error(ex);
                     }
                 }
                 Thread.Sleep(1000);
                 Dispatcher?.Invoke(() =>
                 {
                     // Only failure changes the check state. Example: unchecking with a successful
                     // turn-off gives true && !false = true, so the box stays unchecked as
                     // clicked.
                     if (!connectResult)
                     {
                         hotspotButton.IsChecked = false;
                     }
                     hotspotButton.IsEnabled = true;
                 });

             });
        }

        private static global::SystemService.SystemServiceClient systemServiceClient;

        /// <summary>
        /// 获取系统服务的RPC链接
        /// </summary>
        public global::SystemService.SystemServiceClient SystemServiceClient
        {
            // Created on first use and then reused for every later call to the local system
            // service, by every view, so one channel stays open.
            get
            {
                if (systemServiceClient is null)
                {
                    // Points at the loopback address on a fixed port, so the system service must
                    // be running on this machine.
                    var channel = new Grpc.Core.Channel("127.0.0.1", 33649, Grpc.Core.ChannelCredentials.Insecure);
                    systemServiceClient = new global::SystemService.SystemServiceClient(channel);
                }
                return systemServiceClient;
            }
        }

        private void LoadWebpAnimation(string filePath, ref List<WebP.FrameData> targetFrameList)
        {
            using (WebP webp = new WebP())
            {
                var frames = webp.AnimLoad(filePath).ToList();
                // Every frame is scaled to 90 by 60 pixels; ref lets the caller's list variable
                // receive the new list.
                frames.ForEach(frame => frame.Bitmap = ResizeImage(frame.Bitmap, 90, 60));
                targetFrameList = frames;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Only the hover flag is cleared; a playback already running continues until its last
            // frame.
            isMouseEnterMirror = false;
        }

        private void Grid_MouseLeave_1(object sender, MouseEventArgs e)
        {
            isMouseEnterHotspot = false;
        }

        private Bitmap ResizeImage(Bitmap originalImage, int newWidth, int newHeight)
        {
            Bitmap resizedImage = new Bitmap(newWidth, newHeight);

            using (Graphics g = Graphics.FromImage(resizedImage))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                // The whole source is stretched into the new size with bilinear filtering, so its
                // aspect ratio is not kept.
                g.DrawImage(originalImage, 0, 0, newWidth, newHeight);
            }

            return resizedImage;
        }

        private BitmapImage BitmapToBitmapImage(Bitmap originalImage)
        {
            BitmapImage bitmapImage = new BitmapImage();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // 将System.Drawing.Bitmap保存到内存流
                originalImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                memoryStream.Position = 0;

                // 将内存流转换为System.Windows.Media.Imaging.BitmapImage
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad reads all pixels during EndInit, so the image stays usable after the
                // using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze(); // 确保在UI线程上使用图像
            }

            return bitmapImage;
        }
    }
}
