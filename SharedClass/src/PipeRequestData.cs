/*
 * Pipe request: a request type, a MAC address as ulong, and a name.
 */
namespace SharedClass
{
    internal class PipeRequestData
    {
        public PipeRequestType RequestType { get; set; }

        public ulong MacAddress { get; set; }

        public string Name { get; set; }
    }
}
