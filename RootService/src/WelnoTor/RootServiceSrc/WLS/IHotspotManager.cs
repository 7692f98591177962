/*
 * Contract for turning the hotspot setup on for a given IP and off again, each reporting success
 * as a bool.
 */
namespace WelnoTor.RootServiceSrc.WLS
{
    public interface IHotspotManager
    {
        bool TurnOnHotspot(string ip);
        bool TurnOffHotspot();
    }
}
