/*
 * Holds a phone hotspot's SSID and password as two strings.
 */
namespace SharedClass.ProcessCalls
{
    public class PhoneHotspotModel
    {
        public string Ssid { get; set; }

        public string Password { get; set; }
    }
}
