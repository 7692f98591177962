/*
 * Extends the request model with a success flag, keeping TargetMac.
 */
namespace SharedClass.ProcessCallShared.Models
{
    public class RequestConnectionPhoneResult : RequestConnectionPhoneModel
    {
        public bool Succeed { get; set; }
    }
}
