namespace PcConnection.Converters
{
    /// <summary>
    /// The values are set explicitly, so reordering the members does not change their numbers.
    /// </summary>
    public enum SearchStatus : int
    {
        /// <summary>
        /// 搜索中
        /// </summary>
        Started = 0,
        /// <summary>
        /// 已暂停
        /// </summary>
        Stopped = 1,
        /// <summary>
        /// 搜索失败
        /// </summary>
        Failed = 2,
        /// <summary>
        /// 未开始搜索
        /// </summary>
        Not = 3,
    }
}
