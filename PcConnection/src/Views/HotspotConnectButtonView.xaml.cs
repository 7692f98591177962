/*
 * Lets a toggle button join one fixed Wi-Fi hotspot through the Windows Runtime Wi-Fi API.
 * Checking the button disables the control and runs StartConnect on a thread-pool thread.
 * StartConnect calls ConnectHotspot up to five times. A continuation then returns to the UI thread
 * to uncheck the button on failure and re-enable the control. ConnectHotspot picks the first Wi-Fi
 * adapter, scans, and tries each reported network whose SSID matches.
 */
using Microsoft.Extensions.Hosting;
using SharedClass;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Windows.Devices.WiFi;
using Windows.Security.Credentials;

namespace PcConnection.Views
{
    /// <summary>
    /// HotspotConnectButtonView.xaml 的交互逻辑
    /// </summary>
    public partial class HotspotConnectButtonView : UserControl
    {
        public HotspotConnectButtonView()
        {
            InitializeComponent();
            // Only Checked is handled, so unchecking the button starts nothing.
            CheckButton.Checked += CheckButton_Checked;
        }

        private void CheckButton_Checked(object sender, RoutedEventArgs e)
        {
            // Disabling the whole control blocks a second click while an attempt is running; the
            // continuation turns it back on.
            IsEnabled = false;
            Task.Run(StartConnect).ContinueWith(task =>
            {
                if (task.IsCompleted)
                {
                    // The continuation runs off the UI thread, so CheckButton and IsEnabled have
                    // to be touched through the Dispatcher.
                    Dispatcher.Invoke(() =>
                    {
                        if (!task.Result)
                        {
                            // Reverting the check leaves the button looking disconnected after
                            // every attempt has failed.
                            CheckButton.IsChecked = false;
                        }
                        IsEnabled = true;
                    });
                }
            });
        }


        private async Task<bool> StartConnect()
        {
            // Blocks the worker thread for two seconds before the first attempt.
            System.Threading.Thread.Sleep(2000);
            string ssid =  "Redmi K60";
            string pwd = "HOTSPOT_PASSWORD_PLACEHOLDER";
            // There are up to five attempts, with a 1.5 s pause after each false result. A hotspot
            // that never appears therefore costs 2 s + 5 × 1.5 s = 9.5 s of waiting, plus the scan
            // time.
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    if(await ConnectHotspot(ssid, pwd))
                    {
                        return true;
                    }
                    await Task.Delay(1500);
                }
                catch 
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        ///  连接WIFI
        /// </summary>
        private async Task<bool> ConnectHotspot(string ssid, string password)
        {
            try
            {
                // Enumerates Wi-Fi adapter devices; with none present the attempt fails without
                // scanning.
                var wifiAdapterDevice = await Windows.Devices.Enumeration.DeviceInformation.FindAllAsync(WiFiAdapter.GetDeviceSelector());
                if (wifiAdapterDevice.Count < 1)
                {
                    return false;
                }
                // Only the first adapter in the enumeration is used.
                var wifiAdapter=await WiFiAdapter.FromIdAsync(wifiAdapterDevice[0].Id);
                //扫描
                
                await wifiAdapter.ScanAsync();
                // Automatic lets Windows reconnect to this network on its own later.
                WiFiReconnectionKind reconnectionKind = WiFiReconnectionKind.Automatic;
                // Each matching entry in the scan report is tried in turn. The first successful
                // connect returns true; failed connects are only logged.
                foreach (WiFiAvailableNetwork ssidInfo in wifiAdapter.NetworkReport.AvailableNetworks)
                {
                    Console.WriteLine(ssidInfo.Ssid);
                    if (ssidInfo.Ssid.Equals(ssid))
                    {
                        WiFiConnectionResult result = null;

                        try
                        {
                            // A blank or whitespace password is treated as an open network and
                            // connected without a credential.
                            if (string.IsNullOrWhiteSpace(password))
                            {
                                result = await wifiAdapter.ConnectAsync(ssidInfo, reconnectionKind);
                            }
                            else
                            {
                                result = await wifiAdapter.ConnectAsync(ssidInfo, reconnectionKind, new PasswordCredential()
                                {
                                    Password = password
                                });
                            }
                            if (result != null && result.ConnectionStatus == WiFiConnectionStatus.Success)
                                return true;
                            // When result is null, the log line carries an empty status.
                            Log.Error("WIFI连接状态:"+result?.ConnectionStatus.ToString());

                        }
                        catch (Exception ex)
                        {
                            Log.Error("WIFI连接出错:" + ex.Message);
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Any exception from enumeration, adapter access or scanning counts as a plain
                // failed attempt, so StartConnect moves on to its next try.
                return false;
            }
        }
    }
}
