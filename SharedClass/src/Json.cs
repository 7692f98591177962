/*
 * Wraps Newtonsoft.Json serialization and file access so callers never see exceptions: every
 * failure turns into an empty string, a null, or a write that is silently skipped.
 */
using Newtonsoft.Json;
using System.IO;

namespace SharedClass
{
    public class Json
    {
        public static string ToJson(object data) 
        {
            if (data == null)
            {
                // Null input gives an empty string, the same result as a serialization failure.
                return string.Empty;
            }

            try
            {
                return JsonConvert.SerializeObject(data);
            }
            catch { }
            return string.Empty;
        }

        public static T ToObject<T>(string value) where T : class
        {
            // Empty or whitespace text gives null without calling the deserializer, and so does
            // invalid JSON.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch {  }
            return null;
        }

        public static T ReadFile<T>(string fileName) where T : class
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                var json = File.ReadAllText(fileName);
                return ToObject<T>(json);
            }
            catch { }

            return null;
        }

        public static void SaveJson(string fileName, string json)
        {
            try
            {
                // Overwrites any existing file, and an empty json string writes an empty file.
                File.WriteAllText(fileName, json);
            }
            catch { }
        }
    }
}
