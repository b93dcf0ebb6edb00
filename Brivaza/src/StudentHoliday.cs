/*
 * Defines an sqlite-net row for one holiday that applies to a student in an academic year.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class StudentHoliday
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        /// <summary>
        /// Only a start date is stored; the row has no end date field.
        /// </summary>
        public DateTime FromDate { get; set; }

        public string HolidayName { get; set; }

        public string HolidayID { get; set; }
    }
}
