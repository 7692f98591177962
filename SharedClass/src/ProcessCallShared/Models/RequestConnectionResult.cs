/*
 * Answer to a connection request: whether it can connect, plus the network's SSID, password,
 * channel and BSSID.
 */
namespace SharedClass.ProcessCallShared.Models
{
    public class RequestConnectionResult
    {
        public bool CanConnection { get; set; }
        public string Ssid { get; set; }
        public string Password { get; set; }
        public int Channel { get; set; }
        public string Bssid { get; set; }
    }
}
