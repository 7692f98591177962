namespace PcConnection.ViewModels
{
    /// <summary>
    /// Initial is 0, so it is the value of an unassigned field of this type.
    /// </summary>
    public enum DeviceConnectionStatus:int
    {
        /// <summary>
        /// 初始状态
        /// </summary>
        Initial =0,
        /// <summary>
        /// 请求中
        /// </summary>
        Connecting = 1,
        /// <summary>
        /// 连接失败
        /// </summary>
        Failed =2,
        /// <summary>
        /// 拒绝连接
        /// </summary>
        Decline=3
    }
}
