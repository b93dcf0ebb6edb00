/*
 * Reply envelope whose results holds raw bytes, which Json.NET reads from a base64 string.
 */
namespace Brivaza
{
    using Newtonsoft.Json;
    public class WebApiExamCrystalReport:WebApiDefault
    {
        [JsonProperty ("results")]
        public byte[] results { get; set; }
    }
}
