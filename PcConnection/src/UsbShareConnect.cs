/*
 * Runs one USB-share connection per IP on a pool thread. Run records the IP in a shared, locked
 * list, so repeat calls for the same address are ignored until that attempt ends. Each attempt
 * opens a TCCP client. Through the ConnectionResponse callback it accepts remembered devices or
 * asks the user, then opens a USB screen link and navigates to the cast view.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ConnectCore.TccpConnect;
using ConnectCore;
using PcConnection.ViewModels;
using PcConnection.Views;
using SharedClass.ProcessCallShared;
using SharedClass.RPC;
using System.Windows;
using System.Threading.Tasks;
using PcConnection.Common;

namespace PcConnection
{
    public class UsbShareConnect
    {
        public static void Run(string ip)
        {
            lock (connectingIps)
            {
                if (connectingIps.Contains(ip))
                    return;

                connectingIps.Add(ip);
            }
            Task.Run(() =>
            {
                UsbShareConnect connect = new UsbShareConnect();
                // Start runs synchronously inside the task, so the IP stays marked until the
                // connect attempt and its callback have finished.
                connect.Start(ip);
                try
                {
                    lock (connectingIps)
                        connectingIps.Remove(ip);
                }
                catch { }

            });
        }

        /// <summary>
        /// Guarded by locking the list itself. It holds the IPs whose attempt is still in progress.
        /// </summary>
        static List<string> connectingIps = new List<string>();

        public void Start(string ip)
        {
            var tccpClient = TccpSocket.CreateConnectedClient(ConnectTypes.UsbShare, ip, 20000);

            if (tccpClient != null)
            {
                tccpClient.ConnectionResponse(UsbShareConnectionRequest);
            }
        }

        private bool UsbShareConnectionRequest(TccpSocketClient tccpClient)
        {
            bool result = false;
            // Same rule as wireless requests: a reset request always shows the dialog, and a
            // remembered MAC skips it.
            if (!tccpClient.ConnectResult.IsReset)
            {
                if (ConnectedDeviceHelper.Instance.IsRemember(tccpClient.ConnectResult.Mac))
                    result = true;
            }
            if (!result)
                result = AcceptConnectionDialog.ShowWindow(tccpClient.ConnectResult);

            if (result)
            {
                if (ScreenLinkManager.Instance.Open(tccpClient, ScreenLinkManager.LinkTypes.USB))
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        DIService.GetService<INavigationFrame>().
                        Navigation<CastScreenView>(tccpClient.ConnectResult);
                    });
                }
            }

            // Returned to ConnectionResponse even when Open refused because a link was already
            // open.
            return result;
        }
    }
}
