/*
 * Finds the MAC addresses of the local Wi-Fi Direct and Bluetooth adapters by scanning the
 * machine's network interfaces, and converts addresses between byte arrays, colon-separated text
 * and 64-bit integers. The Wi-Fi Direct address is cached as text in a static field after the
 * first successful scan. Bluetooth addresses come back as 8-byte arrays, with the six address
 * bytes first and two zero bytes after, so that ConvertToUlong can read them directly.
 */
using System;
using System.Net.NetworkInformation;
using Windows.Devices.Bluetooth;

namespace ConnectCore
{
    public class MACHelper
    {
        /// <summary>
        /// Cached text address. It stays null until a matching interface is found, so every call
        /// rescans until one is.
        /// </summary>
        private static string p2pMacAddress;

        public static string GetWiFiDirectMac()
        {
            if (p2pMacAddress == null)
            {
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var netInterface in interfaces)
                {
                    // Only interfaces that are up and of Wi-Fi type qualify. The loop does not
                    // break, so if several descriptions contain "Wi-Fi Direct", the last one wins.
                    if (netInterface.OperationalStatus != OperationalStatus.Up || netInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                        continue;

                    if (netInterface.Description.Contains("Wi-Fi Direct"))
                    {
                       
                        p2pMacAddress = ConverterMAC(netInterface.GetPhysicalAddress().GetAddressBytes());
                    }
                }
            }
            return p2pMacAddress;
        }

        public static byte[] GetBluetoothAddress()
        {
            GetBluetoothMacFromBluetoothAdapter();
            // The result is the interface-scan address: eight bytes with the six address bytes
            // first, or null.
            return GetBluetoothMacFromNetworkInterface();
        }

        private static byte[] GetBluetoothMacFromBluetoothAdapter()
        {
            try
            {

                // Blocks the calling thread until the adapter query finishes. Any exception from
                // the query or from reading the address yields null.
                var res = BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult();
                var bytes = BitConverter.GetBytes(res.BluetoothAddress);
                var addr = new byte[8];
                // BluetoothAddress holds the 48-bit address in its low six bytes. On a
                // little-endian machine GetBytes puts the lowest byte first, so reversing the
                // first six puts the most significant byte at index 0; for example, 0x112233445566
                // gives 11 22 33 44 55 66 00 00.
                for (int i = 0; i < 6; i++)
                {
                    addr[i] = bytes[5 - i];
                }

                return addr;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] GetBluetoothMacFromNetworkInterface()
        {
            PhysicalAddress physicalAddress = null;
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var item in interfaces)
            {
                // Wi-Fi and fiber Ethernet interfaces are skipped before the name test. The first
                // remaining interface whose Name or Description contains "Bluetooth"
                // (case-sensitive) is used, whatever its operational status.
                if (item.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx || item.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    continue;
                }
                if (item.Name.Contains("Bluetooth")||item.Description.Contains("Bluetooth"))
                {
                    physicalAddress = item.GetPhysicalAddress();
                    break;
                }
            }
            if (physicalAddress != null)
            {
                var source = physicalAddress.GetAddressBytes();
                // Padding to eight bytes keeps the array readable by BitConverter.ToUInt64. For
                // example, AA BB CC DD EE FF becomes AA BB CC DD EE FF 00 00, which ConvertToUlong
                // turns into 0xFFEEDDCCBBAA on a little-endian machine.
                if (source.Length == 6)
                {
                    var addr = new byte[8];
                    for (int i = 0; i < source.Length; i++)
                    {
                        addr[i] = source[i];
                    }

                    return addr;
                }
            }

            return null;
        }

        public static string ConverterMAC(byte[] mac)
        {
            // Turns the bytes into uppercase hex pairs joined by colons; for example, {0x0A, 0x1B}
            // becomes "0A:1B".
            return BitConverter.ToString(mac).Replace("-", ":");
        }

        public static byte[] ConvertToBytes(ulong macAddress)
        {
            return BitConverter.GetBytes(macAddress);
        }

        public static ulong ConvertToUlong(byte[] mac)
        {
            // Reads eight bytes from index 0 in the machine's byte order. An array shorter than
            // eight bytes throws ArgumentException.
            return BitConverter.ToUInt64(mac, 0);
        }
    }
}
