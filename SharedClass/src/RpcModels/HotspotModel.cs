/*
 * Holds a hotspot's SSID, password and an integer status.
 */
namespace SharedClass.RpcModels
{
    public class HotspotModel
    {
        public string SSID { get; set; }

        public string Password { get; set; }

        public int Status { get; set; }
    }
}
