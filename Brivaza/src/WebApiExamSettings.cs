/*
 * Maps the exam settings response: results is one ExamSettingsItem holding flat lists of terms,
 * exam categories and exams. ExamDetailsItem rows carry TermID and ExamCategoryID as strings. To
 * group exams, a caller matches those strings against TermDetailsItem and ExamCategoryItem.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiExamSettings : WebApiDefault
    {
        /// <summary>
        /// results is a single object, not a list, and is null when the key is absent.
        /// </summary>
        [JsonProperty("results")]
        public ExamSettingsItem results { get; set; }

    }
    public class ExamSettingsItem
    {
        [JsonProperty("TermDetails")]
        public List<TermDetailsItem> TermDetails { get; set; }
        [JsonProperty("ExamCategories")]
        public List<ExamCategoryItem> ExamCategories { get; set; }
        [JsonProperty("ExamDetails")]
        public List<ExamDetailsItem> ExamDetails { get; set; }
    }
    public class TermDetailsItem
    {
        [JsonProperty("TermID")]
        public string TermID { get; set; }
        [JsonProperty("TermName")]
        public string TermName { get; set; }
    }
    public class ExamCategoryItem
    {
        [JsonProperty("ExamCategoryID")]
        public string ExamCategoryID { get; set; }
        [JsonProperty("ExamCategoryName")]
        public string ExamCategoryName { get; set; }
    }
    public class ExamDetailsItem
    {
        [JsonProperty("TermID")]
        public string TermID { get; set; }
        [JsonProperty("ExamCategoryID")]
        public string ExamCategoryID { get; set; }
        [JsonProperty("ExamID")]
        public string ExamID { get; set; }
        [JsonProperty("ExamName")]
        public string ExamName { get; set; }
    }
}
