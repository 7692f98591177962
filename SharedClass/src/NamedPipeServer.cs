/*
 * Server end of a named pipe; WaitForConnection blocks until a client connects, after which the
 * inherited Read and Write use this stream.
 */
using System.IO.Pipes;

namespace SharedClass
{
    internal class NamedPipeServer:NamedPipeStream
    {
        NamedPipeServerStream pipeServer;
        public NamedPipeServer(string _pipeName)
        {
            pipeServer= new NamedPipeServerStream(_pipeName);
            pipeStream = pipeServer;
        }

        public void WaitForConnection()
        {
            pipeServer.WaitForConnection();
        }
    }
}
