/*
 * Maps a response whose results key holds one string, on top of WebApiDefault.
 */
using Newtonsoft.Json;

namespace Brivaza
{
    public class WebApiPostPushNotification : WebApiDefault
    {
        [JsonProperty("results")]
        public string results { get; set; }
    }

}
