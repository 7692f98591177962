/*
 * Pairs a method name with its argument data held as a JSON string.
 */
using System.Text.Json;

namespace SharedClass.ProcessCalls
{
    public class ProcessCallParameter
    {
        public string MethodName { get; set; }

        public string DataJson { get; set; }
    }
}
