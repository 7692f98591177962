namespace SharedClass.PipeRemoteCallModels
{
    public enum ConnectionResultType
    {
    }
}
