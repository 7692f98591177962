/*
 * Reports whether the default Bluetooth adapter supports extended advertising, turning every
 * failure into false.
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;

namespace ContextMenuInstaller
{
    public class BluetootlExtendedAdvertisementChecker
    {

        public static async Task<bool> IsExtendedAdvertisementSupportedAsync()
        {
            try
            {
                var btAdapter = await BluetoothAdapter.GetDefaultAsync();

                if (btAdapter == null)
                    return false;

                // This inner catch turns an exception from the property read into false, while the
                // outer catch covers failing to get the adapter.
                try
                {
                    return btAdapter.IsExtendedAdvertisingSupported;
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

    }
}
