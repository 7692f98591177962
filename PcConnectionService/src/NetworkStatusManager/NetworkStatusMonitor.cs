using PcConnectionService.P2P;
using SharedClass;
using System.Net.NetworkInformation;
using Windows.Devices.Radios;

namespace NetworkStatusManager;

/// <summary>
/// 每秒查看本机网卡：Wi-Fi Direct 虚拟网卡、USB 网络共享(RNDIS)网卡和 Wi-Fi 网卡，状态变化时发出事件
/// </summary>
public class NetworkStatusMonitor : IDisposable
{
    private static NetworkStatusMonitor instance;
    private static readonly object instanceLock = new();

    public static NetworkStatusMonitor Get()
    {
        lock (instanceLock)
        {
            return instance ??= new NetworkStatusMonitor();
        }
    }

    public event Action<WiFiDirectStateModel> WiFiDirectStatusChanged;
    /// <summary>
    /// Wi-Fi 网卡连接或信道变化，GO 的信道可能需要重新选择
    /// </summary>
    public event Action NetworkNeedsUpdate;
    public event Action<UsbSharingStateModel> UsbSharingStatusChanged;

    private readonly System.Threading.Timer timer;
    private int checking;
    private WiFiDirectStateModel wiFiDirectState = new();
    private UsbSharingStateModel usbSharingState = new();
    private string stationState;

    internal NetworkStatusMonitor()
    {
        //1秒后第一次检查，Get() 之后挂上的事件也能收到启动时已打开的状态
        timer = new System.Threading.Timer(OnTimer, null, 1000, 1000);
    }

    /// <summary>
    /// Runs on a thread-pool thread once a second. Each tick compares the adapters with the last
    /// seen state and raises events only on a change.
    /// </summary>
    private void OnTimer(object o)
    {
        // Skips a tick while the previous one is still running, so slow adapter or wlanapi queries
        // never overlap. The finally below clears the flag.
        if (Interlocked.Exchange(ref checking, 1) == 1)
            return;
        try
        {
            // Channels are joined as text. For example, 36 and 149 become "36,149", and an empty
            // list gives "".
            Check(NetworkInterface.GetAllNetworkInterfaces(), string.Join(",", NativeWifi.GetCurrentNetworkChannel()));
        }
        catch (Exception ex)
        {
            Log.Error("[Network]" + ex.Message);
        }
        finally
        {
            checking = 0;
        }
    }

    internal void Check(NetworkInterface[] interfaces, string stationChannels)
    {
        var p2p = FindWiFiDirectAdapter(interfaces);
        var p2pState = new WiFiDirectStateModel
        {
            IsOpened = p2p != null,
            Bssid = p2p == null ? "" : BitConverter.ToString(p2p.GetPhysicalAddress().GetAddressBytes())
        };
        // Events fire only when the open state or the MAC string changes. BitConverter formats the
        // MAC as "AA-BB-CC-DD-EE-FF".
        if (p2pState.IsOpened != wiFiDirectState.IsOpened || p2pState.Bssid != wiFiDirectState.Bssid)
        {
            wiFiDirectState = p2pState;
            Log.Info($"[Network]Wi-Fi Direct:{p2pState.IsOpened} {p2pState.Bssid}");
            WiFiDirectStatusChanged?.Invoke(p2pState);
        }

        //手机是 RNDIS 网卡的网关(有多个时取最后一个)
        var usbState = new UsbSharingStateModel();
        foreach (var item in interfaces)
        {
            if (item.Description.Contains("Remote NDIS based Internet Sharing Device") && item.OperationalStatus == OperationalStatus.Up)
            {
                usbState.IsOpened = true;
                // The last gateway of the last matching adapter wins. With no gateway, IpAddress
                // keeps its default.
                foreach (var ad in item.GetIPProperties().GatewayAddresses)
                {
                    usbState.IpAddress = ad.Address.ToString();
                }
            }
        }
        if (usbState.IsOpened != usbSharingState.IsOpened || usbState.IpAddress != usbSharingState.IpAddress)
        {
            usbSharingState = usbState;
            UsbSharingStatusChanged?.Invoke(usbState);
        }

        // An example value is "Up,Down:36": one status per Wi-Fi adapter that is not Wi-Fi Direct,
        // then the connected channels.
        var station = string.Join(",", interfaces
            .Where(i => i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && !i.Description.Contains("Wi-Fi Direct"))
            .Select(i => i.OperationalStatus)) + ":" + stationChannels;
        // The first check only records the baseline, so NetworkNeedsUpdate needs a change from a
        // previous value.
        if (stationState != null && station != stationState)
        {
            Log.Info("[Network]Wi-Fi:" + station);
            NetworkNeedsUpdate?.Invoke();
        }
        stationState = station;
    }

    /// <summary>
    /// 已启动的 Wi-Fi Direct 虚拟网卡(GO 群组)，没有则为 null
    /// </summary>
    public static NetworkInterface FindWiFiDirectAdapter(IEnumerable<NetworkInterface> interfaces)
    {
        return interfaces.FirstOrDefault(i => i.OperationalStatus == OperationalStatus.Up
            && i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
            && i.Description.Contains("Wi-Fi Direct"));
    }

    /// <summary>
    /// 能否启动 GO
    /// </summary>
    /// <returns>0 可以; 1 Wi-Fi 已关闭; 2 没有 Wi-Fi Direct 虚拟网卡</returns>
    public int CheckWifiDirectStarterSupported()
    {
        try
        {
            // This blocks on the async call. Without a Wi-Fi radio the result 1 is never returned,
            // and an exception is logged and falls through to 0.
            var radios = Radio.GetRadiosAsync().GetAwaiter().GetResult();
            var wifi = radios.FirstOrDefault(radio => radio.Kind == RadioKind.WiFi);
            if (wifi != null && wifi.State != RadioState.On)
                return 1;
            // Any adapter whose description contains "Wi-Fi Direct" counts here, whether it is up
            // or not.
            if (!NetworkInterface.GetAllNetworkInterfaces().Any(i => i.Description.Contains("Wi-Fi Direct")))
                return 2;
        }
        catch (Exception ex)
        {
            Log.Error("[Network]CheckWifiDirectStarterSupported:" + ex.Message);
        }
        return 0;
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
