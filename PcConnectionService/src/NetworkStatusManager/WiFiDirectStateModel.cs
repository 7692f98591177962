namespace NetworkStatusManager;

/// <summary>
/// Wi-Fi Direct 虚拟网卡的状态
/// </summary>
public class WiFiDirectStateModel
{
    public bool IsOpened { get; set; }

    /// <summary>
    /// 虚拟网卡的MAC，"AA-BB-CC-DD-EE-FF" 形式
    /// </summary>
    public string Bssid { get; set; } = "";
}
