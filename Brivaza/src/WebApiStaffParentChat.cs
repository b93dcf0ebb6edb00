/*
 * Maps the staff–parent chat response: results holds StaffParentChatItem rows. Each row has class,
 * staff and student IDs, a top-level Message, Date and IsRead, and a nested StaffParentChatDetails
 * list. Detail rows repeat the long MessegeID, which ties them to their row, and add their own
 * MessegeDetailsID, Sender and IsRead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiStaffParentChat : WebApiDefault
    {
        [JsonProperty("results")]
        public List<StaffParentChatItem> results { get; set; }

    }
    public class StaffParentChatItem
    {        
        [JsonProperty("AcademicYearID")]
        public string AcademicYearID { get; set; }
        
        [JsonProperty("ClassID")]
        public string ClassID { get; set; }
        
        [JsonProperty("DivisionID")]
        public string DivisionID { get; set; }  
        
        [JsonProperty("StaffID")]
        public string StaffID { get; set; }
        
        /// <summary>
        /// MessegeID is a long, while the other IDs in this type are strings.
        /// </summary>
        [JsonProperty("MessegeID")]
        public long MessegeID { get; set; }
        
        [JsonProperty("StaffName")]
        public string StaffName { get; set; }

        [JsonProperty("Date")]
        public DateTime Date { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }

        [JsonProperty("IsRead")]
        public bool IsRead { get; set; }

        [JsonProperty("StudentID")]
        public string StudentID { get; set; }
        [JsonProperty("StudentName")]
        public string StudentName { get; set; }
       
        /// <summary>
        /// This list is null when its key is absent. IsRead is kept on the row and on each detail,
        /// and nothing here keeps the two in step.
        /// </summary>
        [JsonProperty("StaffParentChatDetails")]
        public  List<StaffParentChatDetailItem> StaffParentChatDetails { get; set; }

        [JsonProperty("StaffImageID")]
        public string StaffImageID { get; set; }


    }
    public class StaffParentChatDetailItem
    {
        /// <summary>
        /// Sender is free text, and this type does not restrict its values.
        /// </summary>
        [JsonProperty("Sender")]
        public string Sender { get; set; }

        [JsonProperty("MessegeID")]
        public long MessegeID { get; set; }

        [JsonProperty("MessegeDetailsID")]
        public long MessegeDetailsID { get; set; }

        [JsonProperty("Date")]
        public DateTime Date { get; set; }

        [JsonProperty("Message")]
        public string Message { get; set; }

        [JsonProperty("IsRead")]
        public bool IsRead { get; set; }

    }
}
