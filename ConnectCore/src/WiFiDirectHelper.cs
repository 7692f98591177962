/*
 * Starts and stops a Wi-Fi Direct advertisement in which this machine is the group owner of a
 * network that ordinary Wi-Fi clients can join with a given SSID and passphrase. Start builds a
 * new publisher, configures it and keeps it in _publisher. Close stops that publisher if it is
 * running and then clears the field.
 */
using System;
using Windows.Devices.WiFiDirect;
using Windows.Security.Credentials;

namespace ConnectCore
{
    public class WiFiDirectHelper
    {
        private WiFiDirectAdvertisementPublisher _publisher;

        public bool Start(string ssid, string password)
        {
            try
            {
                _publisher = new WiFiDirectAdvertisementPublisher();

                WiFiDirectInformationElement wiFiDirectInformationElement = new WiFiDirectInformationElement();

                // Adds a vendor-specific information element with a fixed payload and fixed OUI
                // bytes to the advertisement.
                wiFiDirectInformationElement.Value = Windows.Security.Cryptography.CryptographicBuffer.CreateFromByteArray(new byte[] { 1,2, 25, 00, 00, 00, 03, 01, 01, 01, 00 });
                wiFiDirectInformationElement.OuiType = 0;
                wiFiDirectInformationElement.Oui = Windows.Security.Cryptography.CryptographicBuffer.CreateFromByteArray(new byte[] { 0xBA, 0x07, 0xDA });
                _publisher.Advertisement.InformationElements.Add(wiFiDirectInformationElement);
                // The device is not discoverable in the listen state. As autonomous group owner it
                // forms the group without negotiation, and the legacy settings let clients without
                // Wi-Fi Direct support connect using the SSID and passphrase below.
                _publisher.Advertisement.ListenStateDiscoverability = WiFiDirectAdvertisementListenStateDiscoverability.None;
                _publisher.Advertisement.IsAutonomousGroupOwnerEnabled = true;
                _publisher.Advertisement.LegacySettings.IsEnabled = true;
                _publisher.Advertisement.LegacySettings.Passphrase = new PasswordCredential() { Password = password };
                _publisher.Advertisement.LegacySettings.Ssid = ssid;
                _publisher.Start();
                // Returns true only if the publisher already reports Started right after Start.
                // Any exception clears the field and returns false.
                return _publisher.Status == WiFiDirectAdvertisementPublisherStatus.Started;
            }
            catch (Exception s)
            {
                _publisher = null;
                return false;
            }
        }

        public void Close()
        {
            try
            {
                if (_publisher != null)
                {
                    // Stop is called only on a running publisher, but the field is cleared in
                    // either case. Exceptions are caught here, so Close never throws.
                    if (_publisher.Status == WiFiDirectAdvertisementPublisherStatus.Started)
                    {
                        _publisher.Stop();
                    }
                    _publisher = null;
                }
            }
            catch (Exception s)
            {

            }
        }
    }
}
