/*
 * Keeps at most one screen-link session. Open stores the TCCP client and launches the external
 * viewer ScreenLink\SL.exe with a mode, IP and port, then waits on the viewer from a long-running
 * task until it exits. The IsOpen setter is the single transition point. Each real change raises
 * IsOpenStatusChanges and reports the new state to the server RPC; a close also disposes the
 * client and stops Wi-Fi Direct. Close ends a session from this side: it clears IsOpen, tells the
 * cast RPC to close, and stops the viewer.
 */
using ConnectCore.TccpConnect;
using System.Diagnostics;
using System.IO;
using SharedClass;
using PcConnection.Services;
using System.Threading.Tasks;
using System;
using SharedClass.RPC;

namespace PcConnection
{




    class ScreenLinkManager
    {
        public enum LinkTypes
        {
            Wireless,
            Scan,
            ADB,
            USB,
        }


        private ScreenLinkManager() { }

        public static ScreenLinkManager Instance = new ScreenLinkManager();

        private bool isOpen = false;
        public event Action<bool> IsOpenStatusChanges;
        public bool IsOpen
        {
            get { return isOpen; }
            private set
            {
                // Assigning the same value again raises nothing. So when the viewer exits after
                // Close has already cleared IsOpen, the close handling runs only once.
                if (isOpen == value)
                    return;
                isOpen = value;
                IsOpenChanged();
            }
        }

        public LinkTypes LastLinkType { get; private set; }


        public string ConnectIp { get; private set; }

        private TccpSocketClient _tccpClient;

        private static Process viewerProcess = null;

        public bool HasMouseButton { get; private set; } = false;

        public bool Open(ConnectCore.TccpConnect.TccpSocketClient tccpClient, LinkTypes linkType)
        {
            if (IsOpen)
                return false;
            Log.Info($"Open screen link: {linkType}, {tccpClient.ConnectResult.DeviceName}, {tccpClient.ConnectResult.Ip}, {tccpClient.ConnectResult.Port}");

            _tccpClient = tccpClient;
            ConnectIp = tccpClient.ConnectResult.Ip;
            // Copies the client's mouse-button flag into the shared device model exposed by
            // ClientRpcProxy.
            ClientRpcProxy.Instance.ConnectionDeviceModel.HasMouseButton = tccpClient.HasMouseButton;
            // Resolved under the application base folder. If the file is absent, Open returns
            // false and IsOpen stays false.
            var StartupFileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "ScreenLink\\SL.exe";
            if (File.Exists(StartupFileName))
            {
                LastLinkType = linkType;
                // Set before the launch is queued, so a second Open in the meantime is refused.
                IsOpen = true;
                Task.Factory.StartNew(() =>
                {
                    var mode = "1";
                    if(LastLinkType == LinkTypes.ADB)
                    {
                        mode = "2";
                    }

                    viewerProcess = new Process();
                    viewerProcess.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    viewerProcess.StartInfo.Arguments = $"{mode} {ConnectIp} {tccpClient.ConnectResult.Port}";
                    viewerProcess.StartInfo.FileName = StartupFileName;
                    viewerProcess.Start();
                    // Blocks this long-running task until the viewer exits. Clearing IsOpen
                    // afterwards does nothing if Close already cleared it.
                    viewerProcess.WaitForExit();
                    viewerProcess.Dispose();
                    viewerProcess = null;
                    IsOpen = false;
                }, TaskCreationOptions.LongRunning);
                return true;
            }
            return false;
        }

        public bool SendNetworkShareRequest(bool needOpen)
        {
            if (!IsOpen)
                return false;


            // Forwarded only while a session is open and a client is held. Otherwise this returns
            // false.
            if (_tccpClient != null && _tccpClient.SendNetworkShareRequest(needOpen))
                return true;


            return false;
        }

        public void Close(bool appExit = false)
        {
            if (!IsOpen)
                return;

            // Cleared first, so the IsOpenChanged handling (client disposal and the server notice)
            // starts before the viewer is stopped.
            IsOpen = false;

            RpcService.Instance.GetRpcService<ICastRpc>().CloseCast();

            if (appExit)
            {
                // On app exit, the viewer is killed at once. Otherwise it gets 2000 ms to exit on
                // its own before being killed, and any error there is ignored.
                viewerProcess.Kill();
            }
            else
            {
                Task.Run(() =>
                {
                    if (viewerProcess != null)
                    {
                        try
                        {
                            if (!viewerProcess.WaitForExit(2000))
                                viewerProcess.Kill();
                        }
                        catch { }

                    }
                });
            }

            Log.Info("LastLinkType = " + Instance.LastLinkType.ToString());

            // Every link type except Scan sends this extra Wi-Fi Direct stop.
            if (Instance.LastLinkType != LinkTypes.Scan)
            {
                Log.Info("Stop GO for close cast.");
                RpcService.Instance.GetRpcService<IServerRpc>().StopWifiDirect();
            }

        }




        private void IsOpenChanged()
        {
            IsOpenStatusChanges?.Invoke(isOpen);
            // The task acts on the state and client of this transition, even if a later Open has
            // changed them by the time it runs.
            var open = isOpen;
            var client = _tccpClient;
            Task.Factory.StartNew(() =>
            {


                if (!open)
                {
                    client?.Dispose();
                    // Clears the field only if it still holds the disposed client, so a client
                    // stored by a newer Open is kept.
                    System.Threading.Interlocked.CompareExchange(ref _tccpClient, null, client);
                }

                RpcService.Instance.GetRpcService<IServerRpc>().CastingStatusChanged(open);
            });
            // Opening a session closes any search-timeout window. Closing one stops Wi-Fi Direct
            // for every link type.
            if (isOpen)
            {
                Views.SearchTimeoutView.CloseWindow();
            }
            else
            {
                RpcService.Instance.GetRpcService<IServerRpc>().StopWifiDirect();
            }
        }
    }
}
