/*
 * Reads a notification payload's fields by their JSON keys.
 */
using Newtonsoft.Json;

namespace SolveRio.Models.Notification
{
    public class NotificationModel
    {
        [JsonProperty("source_id")]
        public string SourceID { get; set; }
        [JsonProperty("module")]
        public string Module { get; set; }
        /// <summary>
        /// The key is "notId", read into an int, so it must be a whole number that fits in 32 bits.
        /// </summary>
        [JsonProperty("notId")]
        public int NotificatioID { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
