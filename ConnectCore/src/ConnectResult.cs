namespace ConnectCore
{
    /// <summary>
    /// 连接结果状态；未建立连接的客户端保持默认值 Refused
    /// </summary>
    public enum ConnectResultStatus
    {
        Refused,
        Succeed,
        Failed,
        Reject,
    }

    /// <summary>
    /// 连接结果，也用于读取GATT连接请求的JSON
    /// </summary>
    public class ConnectResult
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public string DeviceName { get; set; }
        public string BrandName { get; set; }
        public string Mac { get; set; }
        public bool IsReset { get; set; }
        public ConnectResultStatus ConnectStatus { get; set; }
    }
}
