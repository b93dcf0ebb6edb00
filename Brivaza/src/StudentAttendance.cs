/*
 * Defines an sqlite-net row for a student's attendance on one date. Morning and afternoon are each
 * recorded as a separate flag.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class StudentAttendance
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Two independent booleans, so a day can be present in one half and absent in the other.
        /// </summary>
        public bool ForeNoon { get; set; }

        public bool AfterNoon { get; set; }
    }
}
