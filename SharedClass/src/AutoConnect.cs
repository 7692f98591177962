/*
 * Keeps a list of MAC values marked for auto-connect, stored as JSON in a file in the user's temp
 * folder. The file is read once into a static cache on first use. UpdateDevice adds or removes a
 * value and rewrites the file only when the list actually changed. GetDeviceList returns the
 * cached list instance itself.
 */
using System.Collections.Generic;
using System.IO;

namespace SharedClass
{
    internal class AutoConnect
    {
        private const string FileName = "SelnotorAutoConnect";

        private static List<ulong> DeviceListCache;

        public static List<ulong> GetDeviceList()
        {
            return DeviceList();
        }

        public static void UpdateDevice(ulong mac, bool autoConnect)
        {
            var deviceList = DeviceList();
            if (autoConnect)
            {
                if (deviceList.Contains(mac))
                {
                    return;
                }

                deviceList.Add(mac);
                Json.SaveJson(Path.GetTempPath() + FileName, Json.ToJson(deviceList));
                return;
            }

            if (!deviceList.Contains(mac))
            {
                return;
            }

            deviceList.Remove(mac);
            Json.SaveJson(Path.GetTempPath() + FileName, Json.ToJson(deviceList));
        }

        private static List<ulong> DeviceList()
        {
            if (DeviceListCache == null)
            {
                var path = Path.GetTempPath() + FileName;
                // A missing, unreadable or malformed file yields null, which becomes an empty
                // list.
                DeviceListCache = Json.ReadFile<List<ulong>>(path);
                if (DeviceListCache == null)
                {
                    DeviceListCache = new List<ulong>();
                }
            }

            return DeviceListCache;
        }
    }
}
