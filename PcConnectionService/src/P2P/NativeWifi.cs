using SharedClass;
using System.Runtime.InteropServices;

namespace PcConnectionService.P2P;

/// <summary>
/// wlanapi：已连接的 Wi-Fi(STA) 网卡的当前信道
/// </summary>
public static class NativeWifi
{
    /// <summary>
    /// 每个已连接网卡一个信道；未连接或出错时为空，不抛异常
    /// </summary>
    public static IEnumerable<int> GetCurrentNetworkChannel()
    {
        // The handles start at zero so that finally closes only what was opened.
        var channels = new List<int>();
        IntPtr client = IntPtr.Zero;
        IntPtr list = IntPtr.Zero;
        try
        {
            // A nonzero error code returns the empty list.
            if (WlanOpenHandle(2, IntPtr.Zero, out _, out client) != 0)
                return channels;
            if (WlanEnumInterfaces(client, IntPtr.Zero, out list) != 0)
                return channels;
            //WLAN_INTERFACE_INFO_LIST: dwNumberOfItems, dwIndex, WLAN_INTERFACE_INFO[](GUID, WCHAR[256], isState)
            int count = Marshal.ReadInt32(list);
            for (int i = 0; i < count; i++)
            {
                // Each entry is 532 bytes: a 16-byte GUID, 512 bytes of WCHAR[256], then the
                // 4-byte state at offset 528. Entries start 8 bytes in, after the two header
                // DWORDs.
                var info = list + 8 + i * 532;
                if (Marshal.ReadInt32(info, 528) != wlan_interface_state_connected)
                    continue;
                var guid = Marshal.PtrToStructure<Guid>(info);
                if (WlanQueryInterface(client, ref guid, wlan_intf_opcode_channel_number, IntPtr.Zero, out _, out IntPtr data, out _) != 0)
                    continue;
                // The channel is the first 32-bit value of the returned buffer, which is freed
                // right after.
                channels.Add(Marshal.ReadInt32(data));
                WlanFreeMemory(data);
            }
        }
        catch (Exception ex)
        {
            Log.Error("[NativeWifi]" + ex.Message);
        }
        finally
        {
            // This frees the list and closes the handle after success, an early return or an
            // exception.
            if (list != IntPtr.Zero)
                WlanFreeMemory(list);
            if (client != IntPtr.Zero)
                WlanCloseHandle(client, IntPtr.Zero);
        }
        return channels;
    }

    private const int wlan_interface_state_connected = 1;
    private const int wlan_intf_opcode_channel_number = 8;

    [DllImport("wlanapi.dll")]
    private static extern int WlanOpenHandle(uint dwClientVersion, IntPtr pReserved, out uint pdwNegotiatedVersion, out IntPtr phClientHandle);

    [DllImport("wlanapi.dll")]
    private static extern int WlanCloseHandle(IntPtr hClientHandle, IntPtr pReserved);

    [DllImport("wlanapi.dll")]
    private static extern int WlanEnumInterfaces(IntPtr hClientHandle, IntPtr pReserved, out IntPtr ppInterfaceList);

    [DllImport("wlanapi.dll")]
    private static extern int WlanQueryInterface(IntPtr hClientHandle, ref Guid pInterfaceGuid, int opCode, IntPtr pReserved,
        out int pdwDataSize, out IntPtr ppData, out int pWlanOpcodeValueType);

    [DllImport("wlanapi.dll")]
    private static extern void WlanFreeMemory(IntPtr pMemory);
}
