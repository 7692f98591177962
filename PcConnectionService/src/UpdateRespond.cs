/*
 * JSON shapes of the update-check reply. UpdateRespond wraps a flag, a message and an UpdateModel,
 * whose properties map to the server's field names through JsonProperty.
 */
using Newtonsoft.Json;

namespace PcConnectionService
{
    public class UpdateRespond
    {
        /// <summary>
        /// UpdateService treats flag 1 as "no update".
        /// </summary>
        public int flag { get; set; }
        public string msg { get; set; }
        public UpdateModel ret { get; set; }
    }
    public class UpdateModel
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "desc")]
        public string Description { get; set; }

        /// <summary>
        /// UpdateService accepts only Type 1 or 2 as an update to install.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public int Type { get; set; }
        /// <summary>
        /// 等待时间/s
        /// </summary>
        [JsonProperty(PropertyName = "install_time")]
        public int InstallTime { get; set; }
        [JsonProperty(PropertyName = "download_link")]
        public string DownloadLink { get; set; }
        [JsonProperty(PropertyName = "more_link")]
        public string MoreLink { get; set; }
    }
}
