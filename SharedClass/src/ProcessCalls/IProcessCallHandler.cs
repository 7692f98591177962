namespace SharedClass.ProcessCalls
{
    /// <summary>
    /// A named handler taking and returning JSON.
    /// </summary>
    public interface IProcessCallHandler
    {
        string MethodName { get; set; }

        string Execute(string dataJson);
    }
}
