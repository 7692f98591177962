/*
 * Runs one background connection attempt at a time after a start request, unless a screen link is
 * already open. The attempt waits for the privacy agreement, then starts the local service and
 * Wi-Fi Direct and opens an NFC-type client. On success it opens the screen link and moves the UI
 * to the cast view. The static instance lives until the attempt ends, so starts made meanwhile
 * only reset its wait clock.
 */
using ConnectCore;
using ConnectCore.TccpConnect;
using PcConnection.Common;
using PcConnection.ViewModels;
using PcConnection.Views;
using SharedClass;
using SharedClass.RPC;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace PcConnection.Services
{
    internal class NfcConnectService:IDisposable
    {
        static NfcConnectService? service;
        const int timeoutSeconds = 120;

        /// <summary>
        /// 启动手机开始直连流程
        /// </summary>
        public static void Start()
        {
            if (ScreenLinkManager.Instance.IsOpen)
            {
                return ;
            }
            if (service == null)
            {
                service = new NfcConnectService();
            }
            // For a running instance, this pushes back the start of the 120-second agreement
            // timeout.
            service.Reset();
        }

        public static int NFCConnectState { get; private set; } = 0;
        DateTime startTime=DateTime.Now;

        void Reset()
        {
            startTime = DateTime.Now;
        }


        NfcConnectService()
        {

            Task.Run(
                () =>
                {
                    Run();
                    // Clearing the static field afterwards lets the next Start create a fresh
                    // attempt.
                    Dispose();
                });
        }

        void Run()
        {
            if (!WaitPrivacyAgreement())
            {
                return;
            }

            StartupManager.OpenPcConnectionService();
            RpcService.Instance.GetRpcService<IServerRpc>().StartWifiDirect();
            Task.Delay(100).Wait();
            // NFCConnectState is 1 while the client is created and the request is made, and it is
            // set back to 0 once the attempt returns.
            NFCConnectState = 1;
            var client = TccpSocket.CreateConnectedClient(ConnectTypes.Nfc, null, 20000);
            if (client != null)
            {
                var result = client.ConnectionRequest(null,ConnectCore.ConnectTypes.Nfc);
                if (result.ConnectStatus == ConnectResultStatus.Succeed)
                {
                    ViewModels.ConnectedDeviceHelper.Instance.UpdateRecentConnect(result.Mac);
                    ConnectComplete(client);
                }
            }
            NFCConnectState = 0;
            return;
        }


        bool WaitPrivacyAgreement()
        {
            while (true)
            {
                if (StartupManager.GetPrivacyAgreement())
                {
                    return true;
                }
                else
                {
                    Task.Delay(500).Wait();
                }

                // The loop polls every 500 ms. Elapsed time below zero, as when the clock is set
                // back, or above 120 seconds ends the wait with false.
                double second = (DateTime.Now - startTime).TotalSeconds;
                if (second < 0)
                {
                    return false;
                }
                if(second > timeoutSeconds)
                {
                    return false;
                }

            }
        }

        void ConnectComplete(TccpSocketClient tccpClient)
        {
            if (ScreenLinkManager.Instance.Open(tccpClient, ScreenLinkManager.LinkTypes.Wireless))
            {
                // Run executes on a pool thread, so navigation is posted to the UI dispatcher.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    Common.DIService.GetService<ViewModels.INavigationFrame>().Navigation<CastScreenView>(tccpClient.ConnectResult);
                    
                });
            }

        }

        public void Dispose()
        {
            service = null;
        }
    }
}
