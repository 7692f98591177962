/*
 * Defines the fixed GATT service and characteristic UUIDs, the characteristic settings, and builds
 * an 18-byte BLE advertising payload. SendParameters and ReceiveParameters are the same except for
 * their user description. GetBroadcastData lays out the payload in three parts: six bytes of local
 * Bluetooth address, six bytes of target address, and six fixed trailing bytes. A zero target
 * selects the undirected layout, and any other value selects the directed one.
 */
using System;

using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace PcConnectionService.GATT;

internal static class GattParameterConfiguration
{
    public static readonly Guid ServiceUuid = Guid.Parse("0000FD35-0000-1000-8000-00805F9B34FB");
    public static readonly Guid ToPhoneCharacteristicUuid = Guid.Parse("00000002-0000-1000-8000-00805F9B34FB");
    public static readonly Guid ToPcCharacteristicUuid = Guid.Parse("00000003-0000-1000-8000-00805F9B34FB");

    /// <summary>
    /// Plain write protection means peers can write to either characteristic without encryption or
    /// authentication, whether or not they ask for a response.
    /// </summary>
    public static readonly GattLocalCharacteristicParameters SendParameters = new()
    {
        CharacteristicProperties =
            GattCharacteristicProperties.Read |
            GattCharacteristicProperties.Notify |
            GattCharacteristicProperties.Write |
            GattCharacteristicProperties.WriteWithoutResponse,
        WriteProtectionLevel = GattProtectionLevel.Plain,
        UserDescription = "Characteristic 002"
    };

    public static readonly GattLocalCharacteristicParameters ReceiveParameters = new()
    {
        CharacteristicProperties =
            GattCharacteristicProperties.Read |
            GattCharacteristicProperties.Notify |
            GattCharacteristicProperties.Write |
            GattCharacteristicProperties.WriteWithoutResponse,
        WriteProtectionLevel = GattProtectionLevel.Plain,
        UserDescription = "Characteristic 003"
    };

    //广播
    public static byte[] GetBroadcastData(ulong targetMac = 0)
    {
        // Zero is the default and means no peer. For example, GetBroadcastData() returns the local
        // address, six 0xff bytes, then 0x0F 0x0A 0x04 0x50 0x01 0x10.
        if (targetMac == 0)
        {
            //广播
            var broadCastData = new byte[18];
            //mac
            var mac = MACHelper.GetBluetoothAddress();
            // Only the first six bytes of the returned address are copied, so it must hold at
            // least six.
            for (var i = 0; i < 6; i++)
                broadCastData[i] = mac[i];
            //全0xff目标mac
            for (var i = 0; i < 6; i++)
                broadCastData[6 + i] = 0xff;

            broadCastData[12] = 0x0F; //client wifi port
            broadCastData[13] = 0x0A; //reserved dynamic port value
            broadCastData[14] = 0x04; //服务版本
            broadCastData[15] = 0x50; //广播原因
            broadCastData[16] = 0x01; //GO是2.4G还是5G
            broadCastData[17] = 0x10; //done
            return broadCastData;
        }
        else
        {
            //定向BLE
            var targetMacData = MACHelper.ConvertToBytes(targetMac);
            var mac = MACHelper.GetBluetoothAddress();
            var broadCastData = new byte[18];
            for (var i = 0; i < 6; i++)
                broadCastData[i] = mac[i];
            // Bytes 6 to 11 take the first six converted target bytes, in whatever order
            // MACHelper.ConvertToBytes produces them.
            for (var i = 0; i < 6; i++)
                broadCastData[6 + i] = targetMacData[i];

            // Of the trailing bytes, only bytes 13 and 17 match the undirected layout; bytes 12,
            // 14, 15 and 16 differ.
            broadCastData[12] = 0x07; //client wifi port
            broadCastData[13] = 0x0A; //reserved dynamic port value
            broadCastData[14] = 0x03; //服务版本
            broadCastData[15] = 0x10; //广播原因
            broadCastData[16] = 0x07; //GO是2.4G还是5G
            broadCastData[17] = 0x10; //done
            return broadCastData;
        }
    }
}
