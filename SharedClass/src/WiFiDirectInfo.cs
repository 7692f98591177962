/*
 * Wi-Fi Direct SSID and password; Port always returns the constant 8999.
 */
namespace SharedClass
{
    public class WiFiDirectInfo
    {
        public string Ssid { get; set; }
        
        public string Password { get; set; }

        public const int _Port = 8999;
        public int Port => _Port;
    }
}
