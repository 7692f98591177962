namespace NetworkStatusManager;

/// <summary>
/// USB 网络共享(RNDIS 网卡)的状态
/// </summary>
public class UsbSharingStateModel
{
    public bool IsOpened { get; set; }

    /// <summary>
    /// 手机的地址，即 RNDIS 网卡的网关
    /// </summary>
    public string IpAddress { get; set; }
}
