namespace SharedClass
{
    public enum PipeRequestType
    {
    }
}
