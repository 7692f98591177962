/*
 * Finds the local Wi-Fi Direct and Bluetooth hardware addresses and converts them between byte
 * arrays, colon-separated hex strings and 64-bit integers. The Wi-Fi Direct address is found by
 * scanning network interfaces and then kept in a static field. The Bluetooth address is taken from
 * the Bluetooth adapter, then from a network interface mentioning Bluetooth, then from random
 * bytes; each path returns an 8-byte buffer whose last two bytes are zero, so it fits
 * ConvertToUlong.
 */
using System;
using System.Net.NetworkInformation;
using Windows.Devices.Bluetooth;

namespace PcConnectionService.GATT;

public class MACHelper
{

    // mac addresses needed twice, better to store in a variable

    private static string? p2pMacAddress;
    
    
    public static string? GetWiFiDirectMac()
    {
        // The cache is only filled when a matching interface exists, so with none, every call
        // scans again.
        if (p2pMacAddress is null)
        {
            var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var selectedNetworkInterface in allNetworkInterfaces)
            {
                if (selectedNetworkInterface.OperationalStatus == OperationalStatus.Up
                    && selectedNetworkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                    && selectedNetworkInterface.Description.Contains("Wi-Fi Direct"))
                {
                    // The loop has no break, so when several interfaces match, the last one wins.
                    p2pMacAddress = ConverterMAC(selectedNetworkInterface.GetPhysicalAddress().GetAddressBytes());
                }
            }
        }
        return p2pMacAddress;
    }
    
    
    public static byte[] GetBluetoothAddress()
    {
        

        // Try Bluetooth adapter info first
        var mac = GetBluetoothMacFromBluetoothAdapter();
        if (mac == null)
        {
            // Fallback to network interface info
            mac = GetBluetoothMacFromNetworkInterface();
        }
        if (mac == null)
        {
            // Last resort: random 8-byte MAC
            var fallback = new byte[8];
            var rnd = new System.Random();
            rnd.NextBytes(fallback);
            // Ensure bytes are zero
            fallback[6] = 0;
            fallback[7] = 0;
            mac =  fallback;
        }
        
        // mac is at least of length 6 now.
        return mac;
    }
    

    private static byte[]? GetBluetoothMacFromBluetoothAdapter()
    {   
        try
        {
            // Any exception here, including a null adapter when none exists, lands in the catch
            // and yields null.
            var adapter = BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult();
            
            // On a little-endian machine the address is stored least significant byte first.
            // Reversing the low six bytes turns 0x001122334455 (55 44 33 22 11 00) into 00 11 22
            // 33 44 55 00 00.
            var address = BitConverter.GetBytes(adapter.BluetoothAddress);

            // For some reason we need to swap the order to get the right BD_addr format.
            var mac = new byte[8];
            for (var i = 0; i < 6; i++)
            {
                mac[i] = address[5-i];
            }
            
            return mac;
        }
        catch (Exception)
        {
        }
        return null;
        
    }

    private static byte[]? GetBluetoothMacFromNetworkInterface()
    {
        PhysicalAddress? address = null;
        foreach (var i in NetworkInterface.GetAllNetworkInterfaces())
        {
            // The first non-skipped interface whose name or description contains "Bluetooth" is
            // used.
            if (i.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                || i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                continue;
            }

            if (i.Name.Contains("Bluetooth") || i.Description.Contains("Bluetooth"))
            {
                address = i.GetPhysicalAddress();
                break;
            }
        }

        if (address == null) return null;
        
        var addrBytes = address.GetAddressBytes();
        // Only 6-byte addresses are kept, so bytes 6 and 7 of the buffer stay zero.
        if (addrBytes.Length != 6) return null;

        // Construct a new 8-byte buffer
        var mac = new byte[8];
        for (int i = 0; i < addrBytes.Length; i++)
        {
            mac[i] = addrBytes[i];
        }
        return mac;

    }


    public static string ConverterMAC(byte[] mac)
    {
        // {0x00, 0x1A} becomes "00-1A", then "00:1A".
        var macString = BitConverter.ToString(mac);
        return macString.Replace("-", ":");
    }


    public static byte[] ConvertToBytes(ulong macAddress)
    {
        return BitConverter.GetBytes(macAddress);
    }
    
    public static ulong ConvertToUlong(byte[] mac)
    {
        // Reads the first 8 bytes in machine byte order; a shorter array throws.
        return BitConverter.ToUInt64(mac, 0);
    }

}
