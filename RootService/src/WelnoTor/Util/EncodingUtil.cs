/*
 * Decodes a fixed-size native text buffer as UTF-8 and strips trailing zero bytes, so a buffer
 * holding "ab" followed by 253 zeros yields "ab".
 */
using System.Text;

namespace WelnoTor.Util
{
    public class EncodingUtil
    {
        public static string ConvertByteArrayToUtf8(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes).TrimEnd('\0');
        }
    }
}
