/*
 * Holds app settings: a device id, auto-lock time and version string.
 */
namespace SharedClass
{
    public class AppConfiguration
    {
        public string DeviceId { get; set; }

        public int AutoLockTime { get; set; }

        public string Version { get; set; }
    }
}
