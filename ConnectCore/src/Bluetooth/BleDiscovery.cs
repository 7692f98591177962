using SharedClass;
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Storage.Streams;

namespace ConnectCore.Bluetooth
{
    /// <summary>
    /// 扫描手机的BLE广播，每收到一次手机的广播就回报一次该设备
    /// 手机MAC取自 0xFD35 的服务数据或公司ID 0x0942 的厂商数据的前6个字节（文本顺序）
    /// </summary>
    public class BleDiscovery
    {
        private static readonly BleDiscovery instance = new BleDiscovery();

        const ushort ServiceUuid16 = 0xFD35;
        const ushort CompanyId = 0x0942;

        private readonly object lockObject = new object();
        private BluetoothLEAdvertisementWatcher watcher;
        private Action<BleDevice> discovered;
        /// <summary>
        /// 按蓝牙地址记录已发现的设备，只带名字的扫描响应据此补全名字
        /// </summary>
        private readonly Dictionary<ulong, BleDevice> devices = new Dictionary<ulong, BleDevice>();

        public static BleDiscovery GetInstance()
        {
            return instance;
        }

        public void Start(Action<BleDevice> onDiscovered)
        {
            lock (lockObject)
            {
                discovered = onDiscovered;
                devices.Clear();
                if (watcher == null)
                {
                    watcher = new BluetoothLEAdvertisementWatcher { ScanningMode = BluetoothLEScanningMode.Active };
                    watcher.Received += Watcher_Received;
                    watcher.Stopped += Watcher_Stopped;
                }
            }
            StartWatcher();
        }

        public void Stop()
        {
            BluetoothLEAdvertisementWatcher oldWatcher;
            lock (lockObject)
            {
                discovered = null;
                devices.Clear();
                oldWatcher = watcher;
                watcher = null;
            }
            if (oldWatcher != null)
            {
                oldWatcher.Received -= Watcher_Received;
                oldWatcher.Stopped -= Watcher_Stopped;
                oldWatcher.Stop();
            }
        }

        private void StartWatcher()
        {
            try
            {
                lock (lockObject)
                {
                    if (watcher != null && watcher.Status != BluetoothLEAdvertisementWatcherStatus.Started)
                    {
                        watcher.Start();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private void Watcher_Stopped(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementWatcherStoppedEventArgs args)
        {
            Log.Info("BLE扫描停止:" + args.Error);
        }

        private void Watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            BleDevice device;
            Action<BleDevice> callback;
            lock (lockObject)
            {
                callback = discovered;
                if (callback == null)
                {
                    return;
                }
                var mac = ReadPhoneMac(args.Advertisement);
                if (!devices.TryGetValue(args.BluetoothAddress, out device))
                {
                    // 不带手机数据的广播不是手机发出的
                    if (mac == null)
                    {
                        return;
                    }
                    device = new BleDevice { BleAddress = args.BluetoothAddress };
                    devices[args.BluetoothAddress] = device;
                }
                if (mac != null)
                {
                    // 与 ConnectedDeviceHelper、MACHelper.ConvertToUlong 相同：6字节MAC加两个0字节
                    device.MacAddress = BitConverter.ToUInt64(mac, 0);
                    device.MacString = MACHelper.ConverterMAC(mac.Take(6).ToArray());
                }
                device.UpdateName(args.Advertisement.LocalName);
                device.RSSI = args.RawSignalStrengthInDBm;
                device.UpdateTime = DateTime.Now;
            }
            callback(device);
        }

        /// <summary>
        /// 返回8字节：手机MAC的6个字节（文本顺序）+ 两个0字节；不是手机的广播返回null
        /// </summary>
        private static byte[] ReadPhoneMac(BluetoothLEAdvertisement advertisement)
        {
            byte[] payload = null;
            foreach (var section in advertisement.GetSectionsByType(BluetoothLEAdvertisementDataTypes.ServiceData16BitUuids))
            {
                var data = ReadBytes(section.Data);
                // 服务数据以小端的16位UUID开头
                if (data.Length >= 2 && BitConverter.ToUInt16(data, 0) == ServiceUuid16)
                {
                    payload = data.Skip(2).ToArray();
                    break;
                }
            }
            if (payload == null)
            {
                var manufacturerData = advertisement.GetManufacturerDataByCompanyId(CompanyId).FirstOrDefault();
                if (manufacturerData != null)
                {
                    payload = ReadBytes(manufacturerData.Data);
                }
            }
            if (payload == null || payload.Length < 6)
            {
                return null;
            }
            var mac = new byte[8];
            Array.Copy(payload, mac, 6);
            return mac;
        }

        private static byte[] ReadBytes(IBuffer buffer)
        {
            var bytes = new byte[buffer.Length];
            DataReader.FromBuffer(buffer).ReadBytes(bytes);
            return bytes;
        }
    }
}
