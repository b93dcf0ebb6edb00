/*
 * Defines an sqlite-net row for one period in a student's timetable. It records the day, day type,
 * period, subject and staff member.
 */
using SQLite;

namespace Brivaza
{
    public class StudentTimeTableDetails
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        /// <summary>
        /// Text here, while StudentTimeTableMaster stores Days as an int.
        /// </summary>
        public string Days { get; set; }

        public string TimeTableID { get; set; }

        public string DayType { get; set; }

        public string Period { get; set; }

        public string SubjStaffId { get; set; }

        public string StaffName { get; set; }

       public string Subject { get; set; }

    }
}
