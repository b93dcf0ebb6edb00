/*
 * Defines an sqlite-net row for one staff–student chat thread. The row holds the academic year,
 * class, division, both names and a summary of the latest message.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class StaffParentChatMaster
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string AcademicYearID { get; set; }

        public string ClassID { get; set; }

        public string DivisionID { get; set; }

        public long MessegeID { get; set; }

        public string StudentID { get; set; }

        public string StaffID { get; set; }

        public string StaffName { get; set; }

        public string StudentName { get; set; }

        /// <summary>
        /// LastMessageDate, LastMessageIsRead and LastMessage live on this row itself, so they
        /// change only when the row is updated.
        /// </summary>
        public DateTime LastMessageDate { get; set; }

        public bool LastMessageIsRead { get; set; }

        public string LastMessage { get; set; }

        public string StaffImageID { get; set; }
    }
}
