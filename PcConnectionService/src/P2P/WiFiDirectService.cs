/*
 * Runs the PC's Wi-Fi Direct group owner through one shared instance. Init configures a
 * legacy-mode advertisement publisher with the computed SSID and passphrase, subscribes to network
 * monitor events, and starts a polling loop. OpenWiFiDirect and CloseWifiDirect only append true
 * or false to OnOffGORequireParam. The loop checks that list every 50 ms, runs the start or stop
 * handler for its first entry under OnOffGOLock, and each handler removes one matching entry.
 * Monitor and session events update the shared currentWiFiDirectStateInfo and notify the app over
 * RPC only when Utils.CheckClientState returns true.
 */
using NetworkStatusManager;

using PcConnectionService.Core.Helpers;

using SharedClass;
using SharedClass.RPC;
using SharedClass.RpcModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.WiFiDirect;
using Windows.Security.Cryptography;
using Windows.Security.Credentials;

namespace PcConnectionService.P2P;

public class WiFiDirectService : IDisposable
{
    public static readonly WiFiDirectService Instance = new();
    private static CancellationTokenSource p2popenclosects = new();
    private static object updateLock = new();

    public static readonly int OriginalChannel = 157;

    private WiFiDirectAdvertisementPublisher _publisher;
    private WiFiDirectStateInfo currentWiFiDirectStateInfo = new();


    private NfcService nfcService;
    /// <summary>
    /// Holds pending start (true) and stop (false) requests in arrival order. The loop reads only
    /// the first entry, and a request is removed whether it succeeds, fails or is skipped.
    /// </summary>
    private List<bool> OnOffGORequireParam { get; set; } = new();
    private readonly object OnOffGOLock = new();
    private NetworkStatusMonitor networkStatusMonitor;
    private WiFiDirectSession wiFiDirectSession;

    public WiFiDirectService()
    {
        nfcService = new NfcService();
        // The SSID is computed once here, so adapter changes after construction do not change the
        // advertised SSID.
        Ssid = GetSSID();
    }

    public string Ssid { get; private set; }
    public readonly string Password = "<WIFI_DIRECT_PASSPHRASE>";

    /// <summary>
    /// Null until Init creates the session, and also null while the session has no last IP.
    /// </summary>
    public string ConnectClientIp => wiFiDirectSession?.LastConnectIp;

    public void Init()
    {
        try
        {
            networkStatusMonitor = NetworkStatusMonitor.Get();
            _publisher = new WiFiDirectAdvertisementPublisher();


            // Adds one information element, holding the fixed value and OUI bytes below, to the
            // advertisement.
            var element = new WiFiDirectInformationElement();
            element.Value = CryptographicBuffer.CreateFromByteArray(new byte[]
            {
                1, 2, 25, 0x00, 0x00, 0x00, 0x03, 0x01, 0x01, 0x01, 0x00
            });
            element.OuiType = 0x00;
            element.Oui = CryptographicBuffer.CreateFromByteArray(new byte[]
            {
                0xba, 0x07, 0xda
            });
            _publisher.Advertisement.InformationElements.Add(element);

            // Legacy settings let ordinary Wi-Fi clients join the autonomous group using Ssid and
            // Password.
            _publisher.Advertisement.ListenStateDiscoverability = WiFiDirectAdvertisementListenStateDiscoverability.None;
            _publisher.Advertisement.IsAutonomousGroupOwnerEnabled = true;
            _publisher.Advertisement.LegacySettings.IsEnabled = true;
            _publisher.Advertisement.LegacySettings.Passphrase = new PasswordCredential { Password = Password };
            _publisher.Advertisement.LegacySettings.Ssid = Ssid;
            networkStatusMonitor.WiFiDirectStatusChanged += NetworkStatusMonitor_WiFiDirectStatusChanged;
            networkStatusMonitor.NetworkNeedsUpdate += NetworkStatusMonitor_NetworkNeedsUpdate;
            networkStatusMonitor.UsbSharingStatusChanged += NetworkStatusMonitor_UsbSharingStatusChanged;


            wiFiDirectSession = new WiFiDirectSession();
            wiFiDirectSession.WiFiDirectConnected += WiFiDirectSession_WiFiDirectConnected;


            // OnOffGOTask never returns, so it occupies a thread pool thread for the life of the
            // process.
            Task.Factory.StartNew(OnOffGOTask);

            Log.Info($"[P2P ] Publisher initialization complete!");
        }
        catch (Exception ex)
        {
            // Only the message is logged. A failure partway through leaves the earlier fields
            // assigned and the later ones null.
            Log.Error("[P2P Initialization] Failed to initialize WiFiDirectAdvertisementPublisher:" + ex.Message);
        }
    }

    private void NetworkStatusMonitor_UsbSharingStatusChanged(UsbSharingStateModel usbSharingModel)
    {
        Log.Info("USB共享:" + usbSharingModel.IsOpened);
        // Only an opened state reaches the app; a closed state is logged and dropped.
        if (!usbSharingModel.IsOpened)
            return;
        Task.Run(() =>
        {
            Utils.OpenClient("3");
            RpcService.Instance.GetRpcService<IAppRpc>().UsbShareStateChanged(new UsbShareArgs()
            { Ip = usbSharingModel.IpAddress, IsOpen = true });
        });
    }

    private void NetworkStatusMonitor_NetworkNeedsUpdate()
    {
        // The conditions are read five seconds after the event, not when it fires. A reopen
        // happens only if Wi-Fi Direct is open, Channel is 35 or lower, GoModel is 0 or negative,
        // and CheckClientState is false. For example, Channel 11 with GoModel 0 reopens, while
        // Channel 36 returns early.
        Task.Delay(5 * 1000).ContinueWith(t =>
        {
            Log.Info("网络需要更新!");
            if (!currentWiFiDirectStateInfo.WiFiDirectStateModel.IsOpened)
                return;
            if (currentWiFiDirectStateInfo.Channel > 35)
                return;
            if (currentWiFiDirectStateInfo.GoModel > 0)
                return;
            if (Utils.CheckClientState())
                return;
            Log.Info("需要重启P2P");
            ReopenWiFiDirect();
        });
    }

    private void WiFiDirectSession_WiFiDirectConnected(string ip)
    {
        Log.Info("P2P连接:" + ip);
        Task.Run(() =>
        {
            if (Utils.CheckClientState())
                RpcService.Instance.GetRpcService<IAppRpc>().WiFiDirectClientConnected(new WiFiDirectClientModel()
                {
                    Ip = ip
                });
        });
    }

    /// <summary>
    /// Returns the live shared object, so callers see later updates and any change they make alters
    /// the service's state.
    /// </summary>
    public WiFiDirectStateInfo GetWiFiDirectStateInfo()
    {
        return currentWiFiDirectStateInfo;
    }

    private void NetworkStatusMonitor_WiFiDirectStatusChanged(WiFiDirectStateModel p2pState)
    {
        // Equals compares only IsOpened, so a new model with the same IsOpened is discarded.
        // UpdateData then receives the older stored model.
        if (!currentWiFiDirectStateInfo.Equals(p2pState)) currentWiFiDirectStateInfo.WiFiDirectStateModel = p2pState;
        if (currentWiFiDirectStateInfo.WiFiDirectStateModel.IsOpened)
        {
            Log.Info("更新信道");
            currentWiFiDirectStateInfo.Channel = nfcService.UpdateData(currentWiFiDirectStateInfo.WiFiDirectStateModel);
        }
        else
        {
            Log.Info("P2P被关闭");
            currentWiFiDirectStateInfo.Channel = 0;
        }

        Task.Run(() =>
        {
            if (Utils.CheckClientState())
                RpcService.Instance.GetRpcService<IAppRpc>().WiFiDirectStatusChanged();
        });
    }

    private void ReopenWiFiDirect()
    {
        Log.Info("Try reopening the p2p!");
        // A stop is queued ahead of the start when either the flag or the publisher status shows
        // it running, so the loop stops the publisher before starting it again.
        if (p2pIsStarted || _publisher.Status == WiFiDirectAdvertisementPublisherStatus.Started)
            CloseWifiDirect();
        OpenWiFiDirect();
    }

    public void OpenWiFiDirect()
    {
        Log.Info("Try start GO");
        // Returns at once; the publisher starts later on the loop thread, if it starts at all.
        OnOffGORequireParam.Add(true);
    }

    private bool HasInit { get; set; }

    public void InitWifiDirect()
    {
        // Only the first call queues an open, and later calls return immediately.
        if (HasInit)
            return;
        OpenWiFiDirect();
        HasInit = true;
    }

    private void CheckOpenResult()
    {
        // Returns if the current source is already cancelled. Otherwise it cancels that source,
        // installs a new one, blocks the caller for five seconds, and requests a reopen if the
        // state is still closed.
        if (p2popenclosects != null && p2popenclosects.IsCancellationRequested)
            return;
        if (p2popenclosects != null)
            if (p2popenclosects.Token.CanBeCanceled)
                p2popenclosects.Cancel();
        p2popenclosects = new CancellationTokenSource();
        Thread.Sleep(5000);
        if (currentWiFiDirectStateInfo.WiFiDirectStateModel.IsOpened)
            return;
        ReopenWiFiDirect();
    }

    public void CloseWifiDirect()
    {
        Log.Info("Try stop GO");
        // If p2pIsStarted is false, OffGOTask discards this request without touching the
        // publisher.
        OnOffGORequireParam.Add(false);
    }

    public void Dispose()
    {
        Log.Info("关闭P2P!!!!");
        networkStatusMonitor.Dispose();
        wiFiDirectSession.Dispose();
        // Here the stop is only queued, so the loop stops the publisher after Dispose has
        // returned.
        CloseWifiDirect();
    }

    private string GetSSID()
    {
        // This fallback yields "DIRECT-00000000" when no wireless adapter is found or an exception
        // occurs.
        var mac = "00000000";
        try
        {
            NetworkInterface dst = null;
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            // An adapter whose description contains "Wi-Fi" wins immediately. Otherwise the last
            // other wireless adapter in the list wins. Adapters described as "Wi-Fi Direct" are
            // always excluded.
            foreach (NetworkInterface networkInterface in networkInterfaces)
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 &&
                    !networkInterface.Description.Contains("Wi-Fi Direct"))
                {
                    if (networkInterface.Description.Contains("Wi-Fi"))
                    {
                        dst = networkInterface;
                        break;
                    }

                    dst = networkInterface;
                }

            if (dst != null)
            {
                // For example, address AA-BB-CC-DD-EE-FF becomes "AABBCCDDEEFF", giving the SSID
                // "DIRECT-AABBCCDDEEFF".
                var block = BitConverter.ToString(dst.GetPhysicalAddress().GetAddressBytes());
                mac = block.Replace("-", "");
            }
        }
        catch
        {
        }

        return $"DIRECT-{mac}";
    }

    private void OnGOTask()
    {
        try
        {
            // An open request made while already started still falls through to the finally block
            // and is removed, so duplicate opens are dropped.
            if (p2pIsStarted || !OnOffGORequireParam.Contains(true))
                return;
            var starterSupported = networkStatusMonitor.CheckWifiDirectStarterSupported();
            // A positive code aborts the start. Because the request is removed, the start is not
            // retried.
            if (starterSupported > 0)
            {
                Log.Info("无法打开P2P, 错误码:" + starterSupported);
                return;
            }

            var channel = Utils.NfbdConfigGoChannel();
            try
            {
                Log.Info("Start p2p...");
                // Exceptions from Start are logged. p2pIsStarted and GoModel then stay
                // unchanged, and the log reports failure.
                _publisher.Start();
                //Set the flag to indicate that the hotspot has been enabled
                p2pIsStarted = true;
                currentWiFiDirectStateInfo.GoModel = channel;
            }
            catch (Exception ex)
            {
                Log.Error("Start p2p", ex);
            }
        }
        finally
        {
            Log.Info("p2p start " + (p2pIsStarted ? "success" : "failed") + ".");
            OnOffGORequireParam.Remove(true);
        }
    }

    private bool p2pIsStarted;

    private void OffGOTask()
    {
        try
        {
            // A stop request while not started is removed unused.
            if (!p2pIsStarted || !OnOffGORequireParam.Contains(false))
                return;
            try
            {
                Log.Info("stop p2p.");
                // The flag is cleared even when the publisher had already left the Started status.
                if (_publisher.Status == WiFiDirectAdvertisementPublisherStatus.Started)
                    _publisher.Stop();
                p2pIsStarted = false;
            }
            catch (Exception ex)
            {
                Log.Error("Stop p2p", ex);
            }
        }
        finally
        {
            Log.Info("p2p stop " + (!p2pIsStarted ? "success" : "failed") + ".");
            OnOffGORequireParam.Remove(false);
        }
    }

    //检测是否需要开关P2P
    private void OnOffGOTask()
    {
        try
        {
            while (true)
                try
                {
                    // A true first entry runs OnGOTask and skips the stop check through continue.
                    // A false first entry runs OffGOTask.
                    if (OnOffGORequireParam.Count > 0)
                    {
                        if (OnOffGORequireParam.FirstOrDefault())
                            lock (OnOffGOLock)
                            {
                                OnGOTask();
                                continue;
                            }

                        if (!OnOffGORequireParam.FirstOrDefault())
                            lock (OnOffGOLock)
                            {
                                OffGOTask();
                            }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e.ToString());
                }
                finally
                {
                    // This delay sits in finally, so every pass, including a failed one, waits 50
                    // ms before polling again.
                    Task.Delay(50).Wait();
                }
        }
        catch (Exception e)
        {
            Log.Error(e.ToString());
        }
        finally
        {
            // Restarts the loop through recursion if anything escapes the inner handlers.
            OnOffGOTask();
        }
    }
}
