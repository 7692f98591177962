/*
 * Frames UTF-16 strings on a pipe as a two-byte big-endian length followed by that many bytes. A
 * subclass must call InitNamedPipeStream before Read or Write. Dispose just calls Close, which
 * closes and disposes the stream and clears the field, so a using block releases the pipe.
 */
using System;
using System.IO.Pipes;
using System.Text;

namespace SharedClass.ProcessCallShared
{
    internal class NamedPipeStream : IDisposable
    {
        internal PipeStream pipeStream;
        private readonly UnicodeEncoding streamEncoding = new UnicodeEncoding();

        public void InitNamedPipeStream(PipeStream stream)
        {
            pipeStream = stream;
        }

        public string Read()
        {
            // ReadExactly waits for bytes that arrive in several chunks and throws EndOfStreamException
            // when the peer closes the pipe first.
            byte[] header = new byte[2];
            pipeStream.ReadExactly(header, 0, 2);
            // Header bytes 0x00 and 0x0A mean 10 bytes, which decode to 5 UTF-16 characters; 0x00
            // 0x00 gives an empty string.
            int len = header[0] * 256 + header[1];
            byte[] inBuffer = new byte[len];
            pipeStream.ReadExactly(inBuffer, 0, len);
            return streamEncoding.GetString(inBuffer);
        }

        public bool Write(string outString)
        {
            try
            {
                byte[] outBuffer = streamEncoding.GetBytes(outString);
                int len = outBuffer.Length;
                // Only the first 65535 bytes fit the length header, so longer text loses its tail.
                if (len > UInt16.MaxValue)
                {
                    len = UInt16.MaxValue;
                }
                pipeStream.WriteByte((byte)(len / 256));
                pipeStream.WriteByte((byte)(len & 255));
                pipeStream.Write(outBuffer, 0, len);
                pipeStream.Flush();
                return true;
            }
            catch { }
            return false;
        }

        public virtual void Close()
        {
            pipeStream?.Close();
            pipeStream?.Dispose();
            pipeStream = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
