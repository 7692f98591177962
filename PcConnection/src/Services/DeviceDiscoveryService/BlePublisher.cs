/*
 * Broadcasts a caller-supplied byte payload as BLE manufacturer data through a Windows
 * advertisement publisher. Only one publisher is kept: each start first stops and drops the
 * previous one, and Stop does the same without starting a new one.
 */
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;

namespace PcConnection.Services.DeviceDiscoveryService
{
    /// <summary>
    /// 手机端BLE广播发射
    /// </summary>
    class BlePublisher
    {
        private BluetoothLEAdvertisementPublisher? searchPublisher;

        public void StartAdvertisement(byte[] message)
        {
            TryStop();
            searchPublisher = new BluetoothLEAdvertisementPublisher();
            // The payload is carried as the Data of one manufacturer-data section under a fixed
            // company identifier.
            searchPublisher.Advertisement.ManufacturerData.Add(GetManufacturerData(message));
            searchPublisher.StatusChanged += SearchPublisher_StatusChanged;
            searchPublisher.Start();
        }

        public void Stop()
        {
            TryStop();
        }

        BluetoothLEManufacturerData GetManufacturerData(byte[]  message)
        {
            var writer = new DataWriter();
            writer.WriteBytes(message);//this is super hacky, but due to the design of the BluetoothLEManufacturerData class, we cannot directly personalize
            // DetachBuffer hands over the writer's bytes as the IBuffer that the manufacturer-data
            // section takes.
            return new BluetoothLEManufacturerData()
            {
                CompanyId = 0x0942,
                Data = writer.DetachBuffer()//data is where we stick the payload
            };
        }

        void TryStop()
        {
            if (searchPublisher != null)
            {
                searchPublisher.Stop();
                // Unsubscribing and clearing the field makes repeated stops harmless, since the
                // null check then skips everything.
                searchPublisher.StatusChanged -= SearchPublisher_StatusChanged;
                searchPublisher = null;
            }
        }

        private void SearchPublisher_StatusChanged(BluetoothLEAdvertisementPublisher sender, BluetoothLEAdvertisementPublisherStatusChangedEventArgs args)
        {
        }
    }


}
