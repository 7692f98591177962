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
        Serching = 0,
        /// <summary>
        /// 已暂停
        /// </summary>
        Paused = 1,
        /// <summary>
        /// 搜索失败
        /// </summary>
        Failed = 2,
    }
}
