/*
 * Starts and watches the PC's WiFi Direct group for QR connecting. The constructor asks the
 * background service to start WiFi Direct, reads the group state and subscribes to the two RPC
 * events. A status event re-reads the state after a delay and raises WiFiDirectStatusChanged only
 * when the open flag, channel or BSSID differ. A client joining the group becomes a TCCP
 * connection that is handed to TccpConnectSuccessful. Dispose unhooks everything and, two seconds
 * later, stops WiFi Direct unless a screen link is open.
 */
using ConnectCore.TccpConnect;
using ConnectCore;
using SharedClass.RpcModels;
using SharedClass;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using PcConnection.Services;

namespace PcConnection.ViewModels
{
    class QRCodeConnectManager : IDisposable
    {
        /// <summary>
        /// Checked by the delayed continuations, so they do nothing once Dispose has run. It also
        /// makes a second Dispose return early.
        /// </summary>
        private bool isDispose = false;

        private QRCodeNSDManager nsdScan;

        public Action<TccpSocketClient> TccpConnectSuccessful { get; set; }
        public Action WiFiDirectStatusChanged { get; set; }
        public WiFiDirectStateInfo CurrentWiFiDirectStateInfo { get; private set; }
        /// <summary>
        /// Set while TccpConnectSuccessful runs. A client that arrives meanwhile has its socket
        /// disposed.
        /// </summary>
        private bool isWorking = false;

        public QRCodeConnectManager()
        {
            RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().StartWifiDirect();
            // This blocks the calling thread for 100 ms so the service can start before it is
            // queried.
            Task.Delay(100).Wait();
            CurrentWiFiDirectStateInfo = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().GetWiFiDirectState();
            // A null answer means the service didn't respond, so it is launched and an empty state
            // is used for now.
            if (CurrentWiFiDirectStateInfo == null)
            {
                StartupManager.OpenPcConnectionService();
                CurrentWiFiDirectStateInfo = new WiFiDirectStateInfo();
            }
            ClientRpcProxy.Instance.WiFiDirectClientConnectedEvent += Instance_WiFiDirectClientedEvent;
            ClientRpcProxy.Instance.WiFiDirectStatusChangedEvent += Instance_WiFiDirectStatusChangedEvent;
        }

        private void Instance_WiFiDirectStatusChangedEvent()
        {
            // The check runs on the thread pool 1.5 s after the event.
            Task.Delay(1500).ContinueWith(t =>
            {
                if (isDispose)
                {
                    return;
                }
                var p2p = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().GetWiFiDirectState();

                // The code polls up to 50 times, 100 ms apart (about five seconds), until the
                // group reports open. If it never does, the last answer is kept, whether that is a
                // closed state or null.
                for (int i = 0; i < 50; i++)
                {
                    if (p2p?.IsOpened == true)
                    {
                        break;
                    }
                    Task.Delay(100).Wait();
                    p2p = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().GetWiFiDirectState();
                }
                // If the service still returns nothing, it is launched and asked once more; with no
                // answer then either, an empty state is used, as at construction.
                if (p2p == null)
                {
                    StartupManager.OpenPcConnectionService();
                    p2p = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().GetWiFiDirectState() ?? new WiFiDirectStateInfo();
                }
                // Only IsOpened, Channel and Bssid are compared. For example, a change from closed
                // to open on the same channel and BSSID still counts as a change.
                if (CheckP2PEquals(p2p))
                {
                    return;
                }
                CurrentWiFiDirectStateInfo = p2p;
                WiFiDirectStatusChanged?.Invoke();
            });
        }


        public void Dispose()
        {
            if (isDispose)
            {
                return;
            }
            nsdScan?.Dispose();
            nsdScan = null;
            TccpConnectSuccessful = null;
            WiFiDirectStatusChanged = null;
            ClientRpcProxy.Instance.WiFiDirectClientConnectedEvent -= Instance_WiFiDirectClientedEvent;
            ClientRpcProxy.Instance.WiFiDirectStatusChangedEvent -= Instance_WiFiDirectStatusChangedEvent;
            // The stop runs on a background task after 2 s and only if no screen link is open
            // then, so moving into a cast keeps the group running.
            Task.Factory.StartNew(() =>
            {
                Task.Delay(2000).Wait();
                if (!ScreenLinkManager.Instance.IsOpen)
                {
                    Log.Info("Stop GO for exit QR page.");
                    RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().StopWifiDirect();
                }
            });
            isDispose = true;

        }
        private bool CheckP2PEquals(WiFiDirectStateInfo p2p)
        {
            return CurrentWiFiDirectStateInfo.IsOpened == p2p.IsOpened
                && CurrentWiFiDirectStateInfo.Channel == p2p.Channel
                && CurrentWiFiDirectStateInfo.Bssid == p2p.Bssid;
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            Task.Delay(1500).ContinueWith(t =>
            {
                if (isDispose)
                {
                    return;
                }
                var p2p = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().GetWiFiDirectState();
                if (p2p == null)
                {
                    return;
                }
                if (CheckP2PEquals(p2p))
                {
                    return;
                }
                CurrentWiFiDirectStateInfo = p2p;
                WiFiDirectStatusChanged?.Invoke();
            });
        }

        private void Instance_WiFiDirectClientedEvent(WiFiDirectClientModel clientModel)
        {
            // Clients that join while NfcConnectService.NFCConnectState is above zero are ignored.
            if (NfcConnectService.NFCConnectState > 0)
            {
                return;
            }
            // The client is always contacted on port 8613 at the address the service reported. A
            // null result means no connection was made.
            var scanResult = TccpSocket.GetTccpConnect(new NsdScanResult { Ip = clientModel.Ip, Port = 8613 });
            if (scanResult == null)
            {
                Log.Info("NsdScan get client is null.");
                return;
            }
            Log.Info($"OnConnection {clientModel.Ip}.");
            OnConnection(scanResult);
        }


        private void OnConnection(TccpSocketClient tccpClient)
        {
            if (isWorking)
            {
                tccpClient.Dispose();
                return;
            }
            isWorking = true;
            // The callback runs synchronously, so isWorking is cleared only after it returns.
            TccpConnectSuccessful?.Invoke(tccpClient);
            isWorking = false;
        }
    }
}
