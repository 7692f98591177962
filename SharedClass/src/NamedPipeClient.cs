/*
 * Client end of a named pipe whose stream becomes the base pipeStream, so Read and Write work
 * after Connect succeeds within its millisecond timeout.
 */
using System.IO.Pipes;

namespace SharedClass
{
    internal class NamedPipeClient : NamedPipeStream
    {
        private NamedPipeClientStream clientStream;
        public NamedPipeClient(string pipeName)
        {
            clientStream= new NamedPipeClientStream(pipeName);
            pipeStream = clientStream;
        }

        public void Connect(int timeout = 500)
        {
            clientStream.Connect(timeout);
        }
    }
}
