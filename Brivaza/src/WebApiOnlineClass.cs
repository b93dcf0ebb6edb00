/*
 * Maps the online class list response, whose results hold OnlineClassItem rows with room, session,
 * subject, staff and access fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiOnlineClass : WebApiDefault
    {
        [JsonProperty("results")]
        public List<OnlineClassItem> results { get; set; }
    }
   
    public class OnlineClassItem
    {
        [JsonProperty("RoomName")]
        public string RoomName { get; set; }

        [JsonProperty("SessionDate")]
        public DateTime SessionDate { get; set; }

        [JsonProperty("SubjectName")]
        public string SubjectName { get; set; }

        /// <summary>
        /// SessionTime is an int kept apart from the DateTime SessionDate, and this type does not
        /// fix its unit.
        /// </summary>
        [JsonProperty("SessionTime")]
        public int SessionTime { get; set; }

        [JsonProperty("StaffName")]
        public string StaffName { get; set; }

        [JsonProperty("StatusID")]
        public int StatusID { get; set; }

        /// <summary>
        /// OnlineClassID is a long, while RoomID, ClassID and DivisionID are strings.
        /// </summary>
        [JsonProperty("OnlineClassID")]
        public long OnlineClassID { get; set; }

        [JsonProperty("RoomID")]
        public string RoomID { get; set; }

        /// <summary>
        /// AttendeePwd is held as a plain string, just as it arrives in the JSON.
        /// </summary>
        [JsonProperty("AttendeePwd")]
        public string AttendeePwd { get; set; }

        [JsonProperty("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty("ClassID")]
        public string ClassID { get; set; }
    }
}
