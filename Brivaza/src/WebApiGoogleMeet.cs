/*
 * Targets for Newtonsoft.Json when reading a meeting list reply. The results array becomes
 * GoogleMeetItem objects, each property bound to the JSON key of the same name. The rest of the
 * reply comes from WebApiDefault. The fields match the stored GoogleMeetings row, without its
 * local key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivaza
{
    /// <summary>
    /// Reply listing online meetings for a student.
    /// </summary>
    public class WebApiGoogleMeet : WebApiDefault
    {
        /// <summary>
        /// A reply without a results key leaves this null, not empty.
        /// </summary>
        [JsonProperty("results")]
        public List<GoogleMeetItem> results { get; set; }
    }

    public class GoogleMeetItem
    {
        /// <summary>
        /// IDs arrive as strings, as in the stored row.
        /// </summary>
        [JsonProperty("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty("Subject")]
        public string Subject { get; set; }

        [JsonProperty("Summary")]
        public string Summary { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Location")]
        public string Location { get; set; }

        /// <summary>
        /// StartTime and EndTime are not nullable, so a reply must carry both.
        /// </summary>
        [JsonProperty("StartTime")]
        public DateTime StartTime { get; set; }

        [JsonProperty("EndTime")]
        public DateTime EndTime { get; set; }

        [JsonProperty("EventLink")]
        public string EventLink { get; set; }

        [JsonProperty("MeetingCode")]
        public string MeetingCode { get; set; }

        [JsonProperty("MeetingLink")]
        public string MeetingLink { get; set; }

        [JsonProperty("CalendarID")]
        public string CalendarID { get; set; }

        /// <summary>
        /// A missing key leaves 0, while a JSON null for this int fails deserialization.
        /// </summary>
        [JsonProperty("StatusID")]
        public int StatusID { get; set; }

        /// <summary>
        /// Copied to the stored row unchanged.
        /// </summary>
        [JsonProperty("StaffName")]
        public string StaffName { get; set; }
    }
}
