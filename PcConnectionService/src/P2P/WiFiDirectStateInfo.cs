/*
 * Holds the shared Wi-Fi Direct state, Channel and GoModel. Equals compares only IsOpened, and a
 * null stored model never counts as equal.
 */
using NetworkStatusManager;

namespace PcConnectionService.P2P;

public class WiFiDirectStateInfo
{
    public WiFiDirectStateModel WiFiDirectStateModel { get; set; } = new();
    public int Channel { get; set; }

    public int GoModel { get; set; }

    public bool Equals(WiFiDirectStateModel newState)
    {
        if (WiFiDirectStateModel is null)
            return false;
        if (WiFiDirectStateModel.IsOpened != newState.IsOpened)
            return false;
        return true;
    }
}
