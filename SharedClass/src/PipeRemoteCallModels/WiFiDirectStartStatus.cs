namespace SharedClass.PipeRemoteCallModels
{
    public enum WiFiDirectStartStatus
    {
    }
}
