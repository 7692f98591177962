/*
 * Finds the system Wi-Fi and Bluetooth radios, switches them on, and passes their on/off changes
 * to subscribers as boolean events. InitAsync must run first: OpenWiFi and OpenBluetooth do
 * nothing while their radio field is null. The radios are cached in instance fields, so a repeated
 * initialization returns early and attaches each state handler only once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Radios;

namespace ConnectCore
{
    public class RadioManager
    {
        /// <summary>
        /// Shared instance. The class has no private constructor, so other instances can still be
        /// created, each with its own radios and events.
        /// </summary>
        public static readonly RadioManager Instance = new RadioManager();

        private Radio wifiRadio;
        private Radio bluetoothRadio;


        public event Action<bool> WiFiStateChanged;
        public event Action<bool> BluetoothStateChanged;

        public async Task<bool> InitAsync()
        {
            bool result = await InitWiFiAsync();

            // Bluetooth is looked up only when a Wi-Fi radio exists, so a machine without Wi-Fi
            // reports false without touching Bluetooth.
            if (result)
            {
                result = await InitBluetoothAsync();
            }

            return result;
        }

        async Task<bool> InitWiFiAsync()
        {
            if (wifiRadio != null)
            {
                return true;
            }

            var list = await Radio.GetRadiosAsync();

            // If several Wi-Fi radios exist, the first one listed is taken.
            wifiRadio = list.FirstOrDefault(radio => radio.Kind == RadioKind.WiFi);

            if (wifiRadio == null)
            {
                return false;
            }
            else
            {
                await OpenWiFi();

                //这里需要持久注册否则可能WiFi事件不会被监听
                wifiRadio.StateChanged += WifiRadio_StateChanged;
                return true;
            }
        }

        public async Task OpenWiFi()
        {
            if (wifiRadio != null)
            {
                // Only a radio that is not already on is asked to turn on, so repeated calls are
                // cheap.
                if (wifiRadio.State != RadioState.On)
                {
                    await wifiRadio.SetStateAsync(RadioState.On);
                }
            }
        }

        public async Task OpenBluetooth()
        {
            if (bluetoothRadio != null)
            {
                if (bluetoothRadio.State != RadioState.On)
                {
                    await bluetoothRadio.SetStateAsync(RadioState.On);
                }
            }
        }

        private void WifiRadio_StateChanged(Radio sender, object args)
        {
            // Subscribers receive true only for the On state; Off, Disabled and Unknown all map to
            // false.
            WiFiStateChanged?.Invoke(sender.State == RadioState.On);
        }

        async Task<bool> InitBluetoothAsync()
        {
            if (bluetoothRadio != null)
            {
                return true;
            }

            var list = await Radio.GetRadiosAsync();

            bluetoothRadio = list.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);

            if (bluetoothRadio == null)
            {
                return false;
            }

            else
            {
                await OpenBluetooth();

                bluetoothRadio.StateChanged += BluetoothRadio_StateChanged;
                return true;
            }
        }

        private void BluetoothRadio_StateChanged(Radio sender, object args)
        {
            BluetoothStateChanged?.Invoke(sender.State == RadioState.On);
        }
    }
}
