/*
 * Maps the circular list response, whose results hold StudentCircularItem rows with a title,
 * circular text, a link, scope IDs and audit fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiStudentCircular : WebApiDefault
    {
        [JsonProperty("results")]
        public List<StudentCircularItem> results { get; set; }
    }
   
    public class StudentCircularItem
    {
        [JsonProperty("CircularMasterID")]
        public string CircularMasterID { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Circular")]
        public string Circular { get; set; }

        [JsonProperty("Link")]
        public string Link { get; set; }

        [JsonProperty("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty("SchoolID")]
        public string SchoolID { get; set; }

        /// <summary>
        /// IsDeleted is a bool here, unlike the int IsDeleted on FeesDetailsOfStudentsItem, so the
        /// two are tested differently.
        /// </summary>
        [JsonProperty("IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("ModifiedBy")]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// CreatedOn and ModifiedOn are non-nullable, so absent keys read DateTime.MinValue.
        /// </summary>
        [JsonProperty("CreatedOn")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("ModifiedOn")]
        public DateTime ModifiedOn { get; set; }
    }
}
