/*
 * Maps the assignment list response: a WebApiDefault subclass whose results key holds
 * AssignmentItem entries. Each entry holds homework, activity and project text, their master IDs,
 * student attach masters and attach detail lists. The student attach masters share Description,
 * Comments, MarkORGrade and Remarks through StudentAssignmentAttachMasterItem, and each kind adds
 * its own detail list. Newtonsoft.Json builds the whole tree from nested JSON arrays, and any list
 * whose key is absent stays null rather than empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Brivaza
{
    public class WebApiAssignmentOfStudents : WebApiDefault
    {
        /// <summary>
        /// An absent results key leaves this null, not empty.
        /// </summary>
        [JsonProperty("results")]
        public List<AssignmentItem> results { get; set; }
    }
    /// <summary>
    /// One entry can carry Homework, Activity and Project text at once; nothing here limits it to
    /// one kind.
    /// </summary>
    public class AssignmentItem
    {
        [JsonProperty("SubjectID")]
        public string SubjectID { get; set; }

        [JsonProperty("ModifiedBy")]
        public string ModifiedBy { get; set; }

        [JsonProperty("HWMasterID")]
        public string HWMasterID { get; set; }

        [JsonProperty("ModifiedOn")]
        public DateTime ModifiedOn { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Homework")]
        public string Homework { get; set; }

        [JsonProperty("Activity")]
        public string Activity { get; set; }

        [JsonProperty("Project")]
        public string Project { get; set; }

        [JsonProperty("ActivityMasterID")]
        public string ActivityMasterID { get; set; }

        [JsonProperty("ProjectMasterID")]
        public string ProjectMasterID { get; set; }

        [JsonProperty("Status")]
        public string Status { get; set; }

        [JsonProperty("StudentHomeworkAttachMasters")]
        public List<StudentHomeworkAttachMasterItem> StudentHomeworkAttachMasters { get; set; }

        [JsonProperty("StudentActivityAttachMasters")]
        public List<StudentActivityAttachMasterItem> StudentActivityAttachMasters { get; set; }

        [JsonProperty("StudentProjectAttachMasters")]
        public List<StudentProjectAttachMasterItem> StudentProjectAttachMasters { get; set; }


        /// <summary>
        /// Detail items carry the same master ID names as the fields above, but nothing checks that
        /// the values agree.
        /// </summary>
        [JsonProperty("HomeworkAttachDetails")]
        public List<HomeworkAttachDetailItem> HomeworkAttachDetails { get; set; }

        [JsonProperty("ActivityAttachDetails")]
        public List<ActivityAttachDetailItem> ActivityAttachDetails { get; set; }

        [JsonProperty("ProjectAttachDetails")]
        public List<ProjectAttachDetailItem> ProjectAttachDetails { get; set; }



        [JsonProperty("Link")]
        public string Link { get; set; }
    }

    public class HomeworkAttachDetailItem
    {
        [JsonProperty("HWMasterID")]
        public string HWMasterID { get; set; }

        [JsonProperty("AttachmentPath")]
        public string AttachmentPath { get; set; }
    }

    public class ActivityAttachDetailItem
    {
        [JsonProperty("ActivityMasterID")]
        public string ActivityMasterID { get; set; }

        [JsonProperty("AttachmentPath")]
        public string AttachmentPath { get; set; }
    }

    public class ProjectAttachDetailItem
    {
        [JsonProperty("ProjectMasterID")]
        public string ProjectMasterID { get; set; }

        [JsonProperty("AttachmentPath")]
        public string AttachmentPath { get; set; }
    }


    /// <summary>
    /// The three subclasses each add one list under their own JSON key, and all three use
    /// StudentHomeworkAttachDetailItem as the element type.
    /// </summary>
    public class StudentHomeworkAttachMasterItem : StudentAssignmentAttachMasterItem
    {
        /// <summary>
        /// Newtonsoft.Json fills an IList property with a List instance. Because the property is
        /// virtual, a subclass may override it.
        /// </summary>
        [JsonProperty("StudentHomeworkAttachDetails")]
        public virtual IList<StudentHomeworkAttachDetailItem> StudentHomeworkAttachDetails { get; set; }
    }
    public class StudentActivityAttachMasterItem : StudentAssignmentAttachMasterItem
    {
        [JsonProperty("StudentActivityAttachDetails")]
        public virtual IList<StudentHomeworkAttachDetailItem> StudentActivityAttachDetails { get; set; }
    }
    public class StudentProjectAttachMasterItem : StudentAssignmentAttachMasterItem
    {
        [JsonProperty("StudentProjectAttachDetails")]
        public virtual IList<StudentHomeworkAttachDetailItem> StudentProjectAttachDetails { get; set; }
    }
    /// <summary>
    /// MarkORGrade is a string, so marks and grades share one text field and are not parsed as
    /// numbers.
    /// </summary>
    public class StudentAssignmentAttachMasterItem
    {
        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Comments")]
        public string Comments { get; set; }

        [JsonProperty("MarkORGrade")]
        public string MarkORGrade { get; set; }

        [JsonProperty("Remarks")]
        public string Remarks { get; set; }
    }

    public class StudentHomeworkAttachDetailItem  
    {        
        [JsonProperty("AttachmentPath")]
        public string AttachmentPath { get; set; }
    }
}
