/*
 * Polls the Windows ARP table once a second for dynamic IPv4 neighbours on the Wi-Fi Direct
 * adapter. It raises WiFiDirectConnected once for each address that was absent on the previous
 * poll. The set from each poll replaces the last one, so an address that drops out and returns is
 * reported again; losing the adapter clears both the set and LastConnectIp.
 */
using NetworkStatusManager;
using SharedClass;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace PcConnectionService.Core.Helpers;

/// <summary>
/// 找出加入本机 Wi-Fi Direct 群组的手机地址：每秒读取 GO 虚拟网卡的 ARP 表，出现新地址即发出事件
/// </summary>
public class WiFiDirectSession : IDisposable
{
    public event Action<string> WiFiDirectConnected;

    /// <summary>
    /// 最近加入群组的手机地址，群组关闭后为 null
    /// </summary>
    public string LastConnectIp { get; private set; }

    private readonly System.Threading.Timer timer;
    private int checking;
    private HashSet<string> knownIps = new();

    public WiFiDirectSession()
    {
        // The first poll comes after one second, then one every second on a thread-pool thread.
        timer = new System.Threading.Timer(OnTimer, null, 1000, 1000);
    }

    private void OnTimer(object o)
    {
        // Skips a tick while the previous one is still running, since timer callbacks can overlap.
        if (Interlocked.Exchange(ref checking, 1) == 1)
            return;
        try
        {
            var adapter = NetworkStatusMonitor.FindWiFiDirectAdapter(NetworkInterface.GetAllNetworkInterfaces());
            var ips = new HashSet<string>();
            if (adapter == null)
                LastConnectIp = null;
            else
                ips = GetNeighbours(adapter.GetIPProperties().GetIPv4Properties().Index);
            foreach (var ip in ips)
            {
                if (knownIps.Contains(ip))
                    continue;
                LastConnectIp = ip;
                WiFiDirectConnected?.Invoke(ip);
            }
            // Replaced rather than merged, so addresses gone from the table are forgotten.
            knownIps = ips;
        }
        catch (Exception ex)
        {
            Log.Error("[P2P]session:" + ex.Message);
        }
        finally
        {
            checking = 0;
        }
    }

    /// <summary>
    /// 该网卡上动态学到的 IPv4 邻居(MIB_IPNETROW: dwIndex, dwPhysAddrLen, bPhysAddr[8], dwAddr, dwType)
    /// </summary>
    private static HashSet<string> GetNeighbours(int interfaceIndex)
    {
        var ips = new HashSet<string>();
        int size = 0;
        // The first call, with no buffer, only reports the size needed.
        GetIpNetTable(IntPtr.Zero, ref size, false);
        if (size == 0)
            return ips;
        var table = Marshal.AllocHGlobal(size);
        try
        {
            // Any nonzero result, such as a table that grew since the size query, yields an empty
            // set for this poll.
            if (GetIpNetTable(table, ref size, false) != 0)
                return ips;
            int count = Marshal.ReadInt32(table);
            for (int i = 0; i < count; i++)
            {
                // Rows follow the leading count and are 24 bytes each (4+4+8+4+4), so row 2 starts
                // at offset 52; within a row, dwAddr is at 16 and dwType at 20.
                var row = table + 4 + i * 24;
                if (Marshal.ReadInt32(row) != interfaceIndex || Marshal.ReadInt32(row, 20) != MIB_IPNET_TYPE_DYNAMIC)
                    continue;
                ips.Add(new IPAddress((uint)Marshal.ReadInt32(row, 16)).ToString());
            }
        }
        finally
        {
            Marshal.FreeHGlobal(table);
        }
        return ips;
    }

    private const int MIB_IPNET_TYPE_DYNAMIC = 3;

    [DllImport("iphlpapi.dll")]
    private static extern int GetIpNetTable(IntPtr pIpNetTable, ref int pdwSize, bool bOrder);

    public void Dispose()
    {
        timer.Dispose();
    }
}
