/*
 * Types for the JSON that the e-lesson web API returns, read and written with Newtonsoft.Json.
 * WebApiElessonSession carries a day's list of sessions, each with counts of materials, links and
 * exercises and the UploadID that names its lesson. WebApiElesson carries one lesson's details
 * under that UploadID, split into materials, comments, links and exercise questions.
 * WebApiSaveAnswer carries a list of the student's saved answers. Each JsonProperty attribute
 * gives the key in the payload, so a property can be renamed in C# without changing the JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brivaza
{
    /// <summary>
    /// Here "results" is a list. In WebApiElesson it is a single object, so the two wrappers cannot
    /// be swapped for each other. A payload without "results" leaves the list null.
    /// </summary>
    public class WebApiElessonSession: WebApiDefault
    {
        [JsonProperty("results")]
        public List<ElessonSessionItem> results { get; set; }
    }

    public class ElessonSessionItem
    {
        [JsonProperty("SessionID")]
        public long SessionID { get; set; }

        [JsonProperty("SessionName")]
        public string SessionName { get; set; }

        [JsonProperty("VideoAudioCount")]
        public int VideoAudioCount { get; set; }

        [JsonProperty("ExternalLinkCount")]
        public int ExternalLinkCount { get; set; }

        [JsonProperty("ExerciseCount")]
        public int ExerciseCount { get; set; }

        [JsonProperty("UploadID")]
        public long UploadID { get; set; }

        [JsonProperty("StaffName")]
        public string StaffName { get; set; }

        [JsonProperty("SubjectName")]
        public string SubjectName { get; set; }

        [JsonProperty("ChapterName")]
        public string ChapterName { get; set; }
    }


    /// <summary>
    /// Here "results" is one ElessonItem, not a list. A payload without it leaves results null.
    /// </summary>
    public class WebApiElesson : WebApiDefault
    {
        [JsonProperty("results")]
        public ElessonItem results { get; set; }
    }

    /// <summary>
    /// These C# names differ from the JSON keys, such as UploadMaterialItem for
    /// "UploadMaterialViewModel". Only the attribute strings must match the payload. Any list whose
    /// key is absent stays null, so callers must check for null before enumerating.
    /// </summary>
    public class ElessonItem
    {
        [JsonProperty("UploadMaterialViewModel")]
        public List<UploadMaterialItem> UploadMaterialItem { get; set; }

        /// <summary>
        /// ELessonCommentPage gets this list, and ElessonCommentViewModel turns a null list into an
        /// empty one, so a lesson without comments still opens.
        /// </summary>
        [JsonProperty("ELessonCommentViewModel")]
        public List<ELessonCommentItem> ELessonCommentItem { get; set; }

        [JsonProperty("ELessonLinkViewModel")]
        public List<ELessonLinkItem> ELessonLinkItem { get; set; }

        [JsonProperty("ELessonExerciseViewModel")]
        public List<ELessonExerciseItem> ELessonExerciseItem { get; set; }
    }

    public class UploadMaterialItem
    {
        [JsonProperty("ID")]
        public long ID { get; set; }

        [JsonProperty("UploadID")]
        public long UploadID { get; set; }

        [JsonProperty("SectionID")]
        public long SectionID { get; set; }

        [JsonProperty("Aud_VidID")]
        public string Aud_VidID { get; set; }

        [JsonProperty("PDFID")]
        public string PDFID { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// ElessonCommentViewModel also builds these locally for a comment just sent. Query is the
    /// trimmed text, and sendby and StudentName both hold the student's name. UploadID is copied
    /// from the first comment shown, or is 0 when there is none. CommentID stays 0 and Reply stays
    /// null.
    /// </summary>
    public class ELessonCommentItem
    {
        [JsonProperty("CommentID")]
        public long CommentID { get; set; }

        [JsonProperty("Query")]
        public string Query { get; set; }

        [JsonProperty("sendby")]
        public string sendby { get; set; }

        [JsonProperty("Reply")]
        public string Reply { get; set; }

        [JsonProperty("Replyby")]
        public string Replyby { get; set; }

        [JsonProperty("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty("StudentName")]
        public string StudentName { get; set; }


        [JsonProperty("StaffID")]
        public string StaffID { get; set; }

        [JsonProperty("StaffName")]
        public string StaffName { get; set; }

        /// <summary>
        /// Ties the comment to its lesson. It is 0 in a locally added comment when the list was
        /// empty before.
        /// </summary>
        [JsonProperty("UploadID")]
        public long UploadID { get; set; }
    }

    public class ELessonLinkItem
    {
        [JsonProperty("LinkID")]
        public long LinkID { get; set; }

        [JsonProperty("UploadID")]
        public long UploadID { get; set; }

        [JsonProperty("Link")]
        public string Link { get; set; }

        [JsonProperty("PDFID")]
        public string PDFID { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// One question, not one exercise. The exercise it belongs to comes in ELessonExerciseHeader,
    /// so every question of an exercise repeats the same header. The answer, option and match lists
    /// belong to this question.
    /// </summary>
    public class ELessonExerciseItem
    {
        [JsonProperty("QuestionID")]
        public long QuestionID { get; set; }

        [JsonProperty("Question")]
        public string Question { get; set; }

        [JsonProperty("MaxMark")]
        public decimal MaxMark { get; set; }

        [JsonProperty("Keywords")]
        public string Keywords { get; set; }

        /// <summary>
        /// Nullable, so a null or absent value stays null instead of reading as false.
        /// </summary>
        [JsonProperty("TrueFalseAnswer")]
        public bool? TrueFalseAnswer { get; set; }

        [JsonProperty("IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("ELessonExerciseAnswerDetails")]
        public virtual IList<ELessonExerciseAnswerDetailItem> ELessonExerciseAnswerDetails { get; set; }

        [JsonProperty("ELessonExerciseHeader")]
        public virtual ELessonExerciseHeaderItem ELessonExerciseHeader { get; set; }

        [JsonProperty("ELessonMatchFollowDetails")]
        public virtual IList<ELessonMatchFollowDetailItem> ELessonMatchFollowDetails { get; set; }

        [JsonProperty("ELessonOptionDetails")]
        public virtual IList<ELessonOptionDetailItem> ELessonOptionDetails { get; set; }
    }

    public class ELessonExerciseHeaderItem
    {
        [JsonProperty("ExerciseID")]
        public long ExerciseID { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("UploadID")]
        public long UploadID { get; set; }

        /// <summary>
        /// Nullable, so a missing type reads as null and not 0.
        /// </summary>
        [JsonProperty("Type")]
        public int? Type { get; set; }
    }

    /// <summary>
    /// One saved answer. Most fields are nullable, so that a field the payload leaves out or sets
    /// to null stays null rather than turning into 0 or false.
    /// </summary>
    public class ELessonExerciseAnswerDetailItem
    {
        [JsonProperty("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty("ExerciseID")]
        public long ExerciseID { get; set; }

        [JsonProperty("QuestionID")]
        public long QuestionID { get; set; }

        [JsonProperty("AnswerID")]
        public long? AnswerID { get; set; }

        [JsonProperty("DescriptiveAnswer")]
        public string DescriptiveAnswer { get; set; }

        [JsonProperty("MarkObtained")]
        public decimal? MarkObtained { get; set; }

        [JsonProperty("IsVerified")]
        public bool IsVerified { get; set; }

        /// <summary>
        /// Not nullable. An absent key gives DateTime.MinValue, and a JSON null makes Newtonsoft
        /// throw while deserializing.
        /// </summary>
        [JsonProperty("CreatedOn")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("TrueFalseAnswer")]
        public bool? TrueFalseAnswer { get; set; }

        [JsonProperty("MatchFollowingQuestionID")]
        public long? MatchFollowingQuestionID { get; set; }

        /// <summary>
        /// The key is spelled exactly as here, so the payload must use this spelling for the value
        /// to arrive.
        /// </summary>
        [JsonProperty("MatchFollowinAnswer")]
        public string MatchFollowinAnswer { get; set; }
    }

    public class ELessonMatchFollowDetailItem
    {
        [JsonProperty("ID")]
        public long ID { get; set; }

        [JsonProperty("QuestionID")]
        public long QuestionID { get; set; }

        [JsonProperty("Question")]
        public string Question { get; set; }

        [JsonProperty("WrongAnswer")]
        public string WrongAnswer { get; set; }

        [JsonProperty("CorrectAnswer")]
        public string CorrectAnswer { get; set; }
    }

    public class ELessonOptionDetailItem
    {
        [JsonProperty("AnswerID")]
        public long AnswerID { get; set; }

        [JsonProperty("QuestionID")]
        public long QuestionID { get; set; }

        [JsonProperty("Options")]
        public string Options { get; set; }

        [JsonProperty("IsAnswer")]
        public bool IsAnswer { get; set; }
    }

    /// <summary>
    /// The answers are returned as a list, the same item type that
    /// ELessonExerciseItem.ELessonExerciseAnswerDetails holds.
    /// </summary>
    public class WebApiSaveAnswer : WebApiDefault
    {
        [JsonProperty("results")]
        public List<ELessonExerciseAnswerDetailItem> results { get; set; }
    }
}
