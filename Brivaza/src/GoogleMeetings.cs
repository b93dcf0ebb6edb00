/*
 * SQLite row for one cached meeting. Its columns match GoogleMeetItem from the meeting reply field
 * for field, plus a local key of its own.
 */
using System;
using SQLite;

namespace Brivaza
{
    /// <summary>
    /// Cached Google Meet meeting of a student.
    /// </summary>
    public class GoogleMeetings
    {
        /// <summary>
        /// Assigned by SQLite on insert; this key is local and is not part of the server reply.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public string ClassID { get; set; }

        public string DivisionID { get; set; }

        public string Subject { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// StartTime and EndTime are not nullable, so every row holds a time, DateTime.MinValue if
        /// none was set.
        /// </summary>
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string EventLink { get; set; }

        public string MeetingCode { get; set; }

        public string MeetingLink { get; set; }

        public string CalendarID { get; set; }

        public int StatusID { get; set; }

        public string StaffName { get; set; }
    }
}
