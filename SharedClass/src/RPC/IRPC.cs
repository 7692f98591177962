namespace SharedClass.RPC
{
    /// <summary>
    /// An RPC endpoint; Id is the pipe name of the process it reaches.
    /// </summary>
    public interface IRPC
    {
        string Id { get; set; }
    }
}
