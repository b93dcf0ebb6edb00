/*
 * A plain holder for one assignment as shown to a student. Every property is a settable string,
 * dates, IDs, marks and the status color included, so any parsing or formatting is left to the
 * code that fills or reads it.
 */
namespace Brivaza
{
   public class StudentAssignmentViewModel
    {
        public string Title { get; set; }
        public string Homework { get; set; }
        public string HWMasterID { get; set; }
        public string PostedBy { get; set; }
        public string PostedOn { get; set; }
        public string Subject { get; set; }

        public string Description { get; set; }
        public string Comments { get; set; }

        /// <summary>
        /// No property sets a default, so any value left unset reads as null.
        /// </summary>
        public string MarkORGrade { get; set; }
        public string Remarks { get; set; }
        public string StudentAttachmentPath { get; set; }
        public string AttachmentPath { get; set; }
        public string Status { get; set; }

        public string ActivityMasterID { get; set; }
        public string ProjectMasterID { get; set; }
        public string StatusColor { get; set; }
        public string Link { get; set; }
    }
}
