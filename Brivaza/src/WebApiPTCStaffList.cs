/*
 * Maps the staff list response. Its results are StaffItem rows with an ID, a name, an image ID and
 * an IsClassTeacher bool that reads false when the key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiPTCStaffList : WebApiDefault
    {
        [JsonProperty("results")]
        public List<StaffItem> results { get; set; }
    }
    public class StaffItem
    {
        [JsonProperty("StaffID")]
        public string StaffID { get; set; }

        [JsonProperty("StaffName")]
        public string StaffName { get; set; }

        [JsonProperty("ImageID")]
        public string ImageID { get; set; }

        [JsonProperty("IsClassTeacher")]
        public bool IsClassTeacher { get; set; }


    }
}
