/*
 * Holds the addresses, name, signal strength and brand of one advertising BLE device, with
 * UpdateTime set to local time when the object is created.
 */
using System;

namespace ConnectCore.Bluetooth
{
    /// <summary>
    /// BLE广播设备
    /// </summary>
    public class BleDevice
    {
        public ulong MacAddress { get; set; }
        public ulong BleAddress { get; set; }
        public string Name { get; set; }

        public short RSSI { get; set; }
      
        public string BrandName { get; set; }
        public DateTime UpdateTime { get; set; }

        public string MacString { get; set; }

        public BleDevice()
        {
            UpdateTime = DateTime.Now;
        }

        public void UpdateName(string newName)
        {
            // An empty name or the current name leaves Name unchanged, so a blank name cannot
            // overwrite a known one.
            if (newName == "" || Name == newName)
            {
                return;
            }
            Name = newName;
        }

    }
}
