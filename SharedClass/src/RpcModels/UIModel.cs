/*
 * Data shapes passed in RPC calls: device name and mouse-button flag, low-privilege start outcome,
 * storage sizes, USB share state, Wi-Fi Direct client IP and Wi-Fi Direct state.
 */
using System;

namespace SharedClass.RpcModels
{
    public class ConnectionDeviceModel
    {
        /// <summary>
        /// When a value is never set, the name defaults to empty and HasMouseButton defaults to
        /// true.
        /// </summary>
        public string Name { get; set; }=string.Empty;

        public bool HasMouseButton { get; set; } = true;
    }

    public class LowPrivilegesStartRequestResult
    {
        public bool IsSuccess { get; set; }
        public DateTime LastStartTime { get; set; }
    }

    public class StorageSizeModel
    {
        public long UsedSize { get; set; }

        public long TotalSize { get; set; }
    }

    public class UsbShareArgs
    {
        public bool IsOpen { get; set; }

        public string Ip { get; set; }
    }

    public class WiFiDirectClientModel
    {
        public string Ip { get; set; }
    }

    public class WiFiDirectStateInfo
    {
        public bool IsOpened { get; set; }
        public string Ssid { get; set; }
        public string Password { get; set; }
        public int Channel { get; set; }
        public string Bssid { get; set; }
    }
}
