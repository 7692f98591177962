/*
 * Reports a Wi-Fi Direct start status with SSID and password; Port defaults to the shared constant
 * 8999.
 */
namespace SharedClass.PipeRemoteCallModels
{
    public class OpenWiFiDirectResult
    {
        public WiFiDirectStartStatus StartResult { get; set; }
        public string Ssid { get; set; }

        public string Password { get; set; }

        public int Port { get; set; } = WiFiDirectInfo._Port;
    }
}
