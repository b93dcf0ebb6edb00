/*
 * Maps the subject and chapter response: results is one SubjectChapterItem holding a subject list
 * and a chapter list. Chapters point to subjects only through the string SubjectID.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiSubjectChapter : WebApiDefault
    {
        [JsonProperty("results")]
        public SubjectChapterItem results { get; set; }
    }
   
    public class SubjectChapterItem
    {
        /// <summary>
        /// The JSON key SubjectViewModel binds to the property SubjectItem, and ChapterViewModel
        /// binds to ChapterItem. When tracing the JSON, look up the key rather than the property
        /// name.
        /// </summary>
        [JsonProperty("SubjectViewModel")]
        public List<SubjectItem> SubjectItem { get; set; }

        [JsonProperty("ChapterViewModel")]
        public List<ChapterItem> ChapterItem { get; set; }
    }
   
    public class SubjectItem
    {
        [JsonProperty("SubjectName")]
        public string SubjectName { get; set; }

        [JsonProperty("SubjectID")]
        public string SubjectID { get; set; }

        [JsonProperty("IsHeadSubject")]
        public bool IsHeadSubject { get; set; }

        [JsonProperty("IsOptionalSubject")]
        public bool IsOptionalSubject { get; set; }

        [JsonProperty("SubjectCode")]
        public string SubjectCode { get; set; }

        /// <summary>
        /// OrderLevel is a string, so sorting by it orders text and puts "10" before "2".
        /// </summary>
        [JsonProperty("OrderLevel")]
        public string OrderLevel { get; set; }
    }
    public class ChapterItem
    {
        [JsonProperty("ChapterID")]
        public long ChapterID { get; set; }

        [JsonProperty("Chapter")]
        public string Chapter { get; set; }

        [JsonProperty("SubjectID")]
        public string SubjectID { get; set; }
    }
}
