/*
 * Maps a response whose results key carries one string, on top of WebApiDefault.
 */
using Newtonsoft.Json;

namespace Brivaza
{
    public class WebApiAssignmentSaveOfStudents : WebApiDefault
    {
        [JsonProperty("results")]
        public string results { get; set; }
    }
   
}
