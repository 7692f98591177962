/*
 * QR connect page. It owns a QRCodeConnectManager and draws a QR code from the current WiFi Direct
 * group, first on a background task and again whenever the manager reports a change. When a device
 * connects over TCCP, it sends a connection request. On success it opens a Scan screen link and
 * navigates to the cast page with the result. OnDispose disposes the manager, which then stops
 * WiFi Direct later unless a link is open.
 */
using ConnectCore;
using ConnectCore.TccpConnect;
using PcConnection.Common;
using QRCoder;
using SharedClass;
using SharedClass.RpcModels;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;

namespace PcConnection.ViewModels
{
    class ScanConnectViewModel : NavigationViewModel
    {
        private QRCodeConnectManager connectManager;
        /// <summary>
        /// Set to true by the connection request's cancel callback and reset to false when a
        /// connection fails.
        /// </summary>
        public bool IsScanCodeSuccess
        {
            get => this.GetValue(x => x.IsScanCodeSuccess);
            set => this.SetValue(x => x.IsScanCodeSuccess, value);
        }

        /// <summary>
        /// A plain property, so its change is raised by hand after each new image.
        /// </summary>
        public BitmapImage QRImageSource { get; set; }
        public ScanConnectViewModel()
        {
            connectManager = new QRCodeConnectManager
            {
                TccpConnectSuccessful = OnTccpConnectSuccessful,
                WiFiDirectStatusChanged = OnWiFiDirectStatusChanged
            };
            // The manager's constructor has already run synchronously, including its 100 ms wait;
            // the first image is built off the UI thread.
            Task.Run(UpdateQRImage);
        }

        private void OnWiFiDirectStatusChanged()
        {
            // This is called from the manager's thread-pool continuation, not from the UI thread.
            UpdateQRImage();
        }
        public bool OpenP2pSuccess
        {
            get => this.GetValue(x => x.OpenP2pSuccess);
            set => this.SetValue(x => x.OpenP2pSuccess, value);
        }

        private void UpdateQRImage()
        {
            OpenP2pSuccess = connectManager.CurrentWiFiDirectStateInfo.IsOpened;
            Console.WriteLine("更新二维码...:" + OpenP2pSuccess.ToString());
            // While the group isn't open, the previous image stays and only OpenP2pSuccess
            // changes.
            if (OpenP2pSuccess)
            {
                var pid = "0A0410001000";
                // Dashes in the BSSID become colons, for example "12-34-56-78-9A-BC" becomes
                // "12:34:56:78:9A:BC".
                var did = connectManager.CurrentWiFiDirectStateInfo.Bssid.Replace("-", ":");
                // The payload carries the group's SSID, password, BSSID and channel, plus this
                // PC's host name.
                var url = $"tqr://" +
                    $"a=com.meldaria.intent.wls.MULTISCREEN_SCAN_CONNECT&" +
                    $"p=0&" +
                    $"c=" +
                    $"SSID={connectManager.CurrentWiFiDirectStateInfo.Ssid}&" +
                    $"PWD={connectManager.CurrentWiFiDirectStateInfo.Password}&" +
                    $"DID={did}&" +
                    $"PID={pid}&" +
                    $"DeviceName={System.Net.Dns.GetHostName()}&" +
                    $"DPORT=0000&" +
                    $"CPORT=0000&" +
                    $"Chan={connectManager.CurrentWiFiDirectStateInfo.Channel}";

                QRImageSource = CreateQrCode(url);
                var password = connectManager.CurrentWiFiDirectStateInfo.Password;
                // The password is replaced with "***" before logging, unless it is empty.
                Log.Info(string.IsNullOrEmpty(password) ? url : url.Replace($"PWD={password}&", "PWD=***&"));
                OnPropertyChanged(nameof(QRImageSource));
            }
        }


        private void OnTccpConnectSuccessful(TccpSocketClient tccpClient)
        {
            var connectResult = tccpClient.ConnectionRequest(cancelCallbackAction: () =>
            {
                IsScanCodeSuccess = true;
            });
            if (connectResult.ConnectStatus == ConnectResultStatus.Succeed)
            {
                // If opening the link fails, control falls through to the failure path below.
                if (ScreenLinkManager.Instance.Open(tccpClient, ScreenLinkManager.LinkTypes.Scan))
                {
                    // The manager is disposed here. NavigationFrame's later Dispose calls
                    // OnDispose again, and the manager returns early then. Because the link is
                    // open, the delayed stop does nothing.
                    OnDispose();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Common.DIService.GetService<INavigationFrame>().Navigation<Views.CastScreenView>(connectResult);
                    });
                    return;
                }
            }
            // On failure the socket is closed and the scan flag is reset.
            tccpClient.Dispose();
            IsScanCodeSuccess = false;
        }

        /// <summary>
        /// 停止析构
        /// </summary>
        protected override void OnDispose()
        {
            connectManager.Dispose();
        }

        /// <summary>
        /// 返回到蓝牙连接页面
        /// </summary>
        public ICommand NavigateToBleConnectCommand
        {
            // This goes back to the BLE connect page; the navigation disposes this view model and
            // its manager.
            get => new RelayCommand(() =>
            {
                Common.DIService.GetService<INavigationFrame>().Navigation<Views.BleConnectView>();
            });
        }

        /// <summary>
        /// 返回到NFC连接页面
        /// </summary>
        public ICommand NavigateToNfcCommand
        {
            get => new RelayCommand(() =>
            {
                // This goes to the NFC connect page, which disposes this view model the same way.
                Common.DIService.GetService<INavigationFrame>().Navigation<Views.NfcConnectView>();
            });
        }

        /// <summary>
        /// 用于生成二维码
        /// </summary>
        /// <param name="plainText">二维码文本</param>
        /// <returns></returns>
        private BitmapImage CreateQrCode(string plainText)
        {
            //创建二维码生成器对象
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            //创建二维码数据对象
            QRCodeData data = qrGenerator.CreateQrCode(plainText, QRCodeGenerator.ECCLevel.Q);
            //创建二维码对象
            QRCode qrCode = new QRCode(data);
            //生成二维码图片
            Bitmap bmp = qrCode.GetGraphic(20);
            //转为图片流
            using (MemoryStream stream = new MemoryStream())
            {
                // The QR code uses error correction level Q and 20 pixels per module, saved as
                // BMP.
                bmp.Save(stream, ImageFormat.Bmp);
                // GetBuffer exposes the stream's own array without a copy, and the image reads it
                // through a new stream.
                byte[] bytes = stream.GetBuffer();
                BitmapImage src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = new MemoryStream(bytes);
                src.EndInit();
                // Freezing lets the image be bound from the UI thread even though it was made on
                // another thread.
                src.Freeze();
                stream.Close();
                qrCode.Dispose();
                data.Dispose();
                bmp.Dispose();
                return src;
            }
        }
    }
}
