using System;

namespace Brivaza
{
    /// <summary>
    /// One row of GoogleMeetPage: the stored meeting's fields, plus the shown time text and whether
    /// the meeting can be joined now.
    /// </summary>
    public class GoogleMeetViewModel
    {
        public string StudentID { get; set; }
        public string AcademicYearID { get; set; }
        public string ClassID { get; set; }
        public string DivisionID { get; set; }
        public string Subject { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string EventLink { get; set; }
        public string MeetingCode { get; set; }
        public string MeetingLink { get; set; }
        public string CalendarID { get; set; }
        public int StatusID { get; set; }
        public string StaffName { get; set; }
        public string Time { get; set; }
        public bool IsVisible { get; set; }
    }
}
