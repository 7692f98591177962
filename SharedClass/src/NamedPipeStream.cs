/*
 * Sends and receives UTF-16 strings over a pipe as frames: two length bytes, high byte first, then
 * that many bytes. A subclass must set pipeStream before Read or Write. Close disposes the stream
 * and clears the field, and a second Close does nothing.
 */
using System;
using System.IO.Pipes;
using System.Text;

namespace SharedClass
{
    internal class NamedPipeStream
    {
        internal PipeStream pipeStream;
        private readonly UnicodeEncoding streamEncoding = new UnicodeEncoding();


        public string Read()
        {
            // High byte first; 0x01 then 0x2C gives 1*256+44 = 300 bytes.
            // ReadExactly waits for bytes that arrive in several chunks and throws EndOfStreamException
            // when the peer closes the pipe first.
            byte[] header = new byte[2];
            pipeStream.ReadExactly(header, 0, 2);
            int len = header[0] * 256 + header[1];
            byte[] inBuffer = new byte[len];
            pipeStream.ReadExactly(inBuffer, 0, len);
            return streamEncoding.GetString(inBuffer);
        }

        public bool Write(string outString)
        {
            // Any failure, including an unset or closed stream, returns false instead of throwing.
            try
            {
                byte[] outBuffer = streamEncoding.GetBytes(outString);
                int len = outBuffer.Length;
                // The two-byte header holds at most 65535, so only the first 65535 bytes of longer
                // text are sent.
                if (len > UInt16.MaxValue)
                {
                    len = UInt16.MaxValue;
                }
                // A 4-byte message such as "hi" gives header bytes 0 and 4.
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

    }
}
