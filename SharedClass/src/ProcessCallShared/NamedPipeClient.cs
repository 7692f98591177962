/*
 * Client end of a named pipe that registers its stream through InitNamedPipeStream; Read and Write
 * work once Connect succeeds within the timeout, 500 ms by default.
 */
using System.IO.Pipes;

namespace SharedClass.ProcessCallShared
{
    internal class NamedPipeClient : NamedPipeStream
    {
        private NamedPipeClientStream clientStream;
        public NamedPipeClient(string pipeName)
        {
            clientStream= new NamedPipeClientStream(pipeName);
            InitNamedPipeStream(clientStream);
        }

        public void Connect(int timeout = 500)
        {
            clientStream.Connect(timeout);
        }
    }
}
