/*
 * Remembers which device was connected last and which MAC strings have a remembered password,
 * stored as one JSON file in the app data folder. The single shared instance loads the file once
 * when it is created. Each change that alters the data rewrites the whole file, while checks read
 * only the data held in memory.
 */
using SharedClass;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace PcConnection.ViewModels
{
    /// <summary>
    /// Shape of the JSON file; RecentConnected holds one MAC as a 64-bit number, and RememberList
    /// holds MAC strings, oldest first.
    /// </summary>
    public class ConnectedDevicesModel
    {
        /// <summary>
        /// 最近连接过的设备
        /// </summary>
        public UInt64 RecentConnected { get; set; }
        /// <summary>
        /// 记住密码的列表
        /// </summary>
        public List<string> RememberList { get; set; }
    }
    /// <summary>
    /// 记录已连接过的设备的帮助类
    /// </summary>
    public class ConnectedDeviceHelper
    {
        ConnectedDevicesModel devicesModel;
        string dataFileName = AppPath.AppDataPath + "ConnectedDevices";

        private ConnectedDeviceHelper()
        {
            // A missing or unreadable file gives null, so a fresh model is used; a null list is
            // replaced too, so later calls need no null checks.
            devicesModel = SharedClass.Json.ReadFile<ConnectedDevicesModel>(dataFileName);
            if (devicesModel == null)
            {
                devicesModel = new ConnectedDevicesModel();
            }
            if (devicesModel.RememberList == null)
            {
                devicesModel.RememberList = new List<string>();
            }
        }

        /// <summary>
        /// 是否是最后一次连接的设备
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        public bool IsRecentConnect(ulong mac)
        {
            return devicesModel.RecentConnected == mac;
        }
        /// <summary>
        /// 是否需要记住密码
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        public bool IsRemember(string? mac)
        {
            return devicesModel.RememberList.Contains(mac);
        }
        /// <summary>
        /// 需要记住密码
        /// </summary>
        /// <param name="mac"></param>
        public void AddRemember(string mac)
        {
            // Moves an existing entry to the end instead of storing it twice, then caps the list
            // at 50 by dropping the oldest; adding a 51st distinct MAC removes the first one.
            var index = devicesModel.RememberList.IndexOf(mac);
            if (index >= 0)
                devicesModel.RememberList.RemoveAt(index);
            devicesModel.RememberList.Add(mac);
            if(devicesModel.RememberList.Count > 50)
            {
                devicesModel.RememberList.RemoveAt(0);
            }
            SharedClass.Json.SaveJson(dataFileName, SharedClass.Json.ToJson(devicesModel));
        }
        /// <summary>
        /// 不需要记住密码
        /// </summary>
        /// <param name="mac"></param>
        public void RemoveRemember(string? mac)
        {
            // The file is rewritten only when an entry was actually removed.
            if (devicesModel.RememberList.Contains(mac))
            {
                devicesModel.RememberList.Remove(mac);
                SharedClass.Json.SaveJson(dataFileName, SharedClass.Json.ToJson(devicesModel));
            }
        }
        /// <summary>
        /// 更新最近连接过的信息
        /// </summary>
        /// <param name="mac"></param>
        public void UpdateRecentConnect(ulong mac)
        {
            // Returning early skips a file write when the device is already the recent one.
            if (devicesModel.RecentConnected == mac)
                return;
            //保存
            devicesModel.RecentConnected = mac;
            SharedClass.Json.SaveJson(dataFileName, SharedClass.Json.ToJson(devicesModel));
        }
        /// <summary>
        /// String overload: colons are removed and "0000" is appended, so a 6-byte address such as
        /// AA:BB:CC:DD:EE:FF becomes 8 bytes for BitConverter.ToUInt64, in machine byte order.
        /// Parse errors are swallowed, leaving the stored value unchanged.
        /// </summary>
        public void UpdateRecentConnect(string macStr)
        {
            if (string.IsNullOrWhiteSpace(macStr))
                return;
            try
            {
                //12234:23:32:43
                UInt64 mac = BitConverter.ToUInt64(PhysicalAddress.Parse(macStr.Replace(":", "") + "0000").GetAddressBytes());
                UpdateRecentConnect(mac);
            }catch { }
        }
        public static ConnectedDeviceHelper Instance = new ConnectedDeviceHelper();
    }
}
