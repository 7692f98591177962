/*
 * Holds used and total storage sizes as 64-bit integers.
 */
namespace SharedClass.ProcessCalls
{
    public class StorageSizeModel
    {
        public long UsedSize { get; set; }

        public long TotalSize { get; set; }
    }
}
