/*
 * Defines an sqlite-net row for one scheduled online class session. It stores room, subject,
 * staff, status and the class, division and student identifiers as text.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class OnlineClass
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string RoomName { get; set; }

        /// <summary>
        /// SessionTime is kept in its own integer field beside this DateTime and is not part of it.
        /// </summary>
        public DateTime SessionDate { get; set; }

        public string SubjectName { get; set; }

        public int SessionTime { get; set; }

        public string StaffName { get; set; }

        public int StatusID { get; set; }

        /// <summary>
        /// Stored apart from the auto-incremented local Id, so the two numbers need not match.
        /// </summary>
        public long OnlineClassID { get; set; }

        public string RoomID { get; set; }

        public string AttendeePwd { get; set; }

        public string DivisionID { get; set; }

        public string ClassID { get; set; }

        public string StudentID { get; set; }
    }
}
