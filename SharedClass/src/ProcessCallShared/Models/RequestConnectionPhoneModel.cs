/*
 * Request naming the target device by its MAC as a ulong.
 */
namespace SharedClass.ProcessCallShared.Models
{
    public class RequestConnectionPhoneModel
    {
        public ulong TargetMac { get; set; }
    }
}
