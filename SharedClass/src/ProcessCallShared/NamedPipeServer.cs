/*
 * Server end of a named pipe that either wraps a server stream made elsewhere or creates one by
 * name; WaitForConnection blocks until a client connects, and only then do Read and Write have a
 * peer.
 */
using System.IO.Pipes;

namespace SharedClass.ProcessCallShared
{
    internal class NamedPipeServer:NamedPipeStream
    {
        NamedPipeServerStream pipeServer;

        public NamedPipeServer(NamedPipeServerStream pipeServer)
        {
            this.pipeServer = pipeServer;
            InitNamedPipeStream(pipeServer);
        }

        public NamedPipeServer(string _pipeName)
        {
            pipeServer = new NamedPipeServerStream(_pipeName);
            InitNamedPipeStream(pipeServer);
        }

        public void WaitForConnection()
        {
            pipeServer.WaitForConnection();
        }
    }
}
