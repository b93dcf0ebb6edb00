/*
 * Defines an sqlite-net row for one subject taken by a student in an academic year. It has flags
 * for head and optional subjects.
 */
using SQLite;

namespace Brivaza
{
    public class StudentSubjects
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public string SubjectCode { get; set; }

        public string SubjectName { get; set; }

        public string SubjectID { get; set; }

        public bool IsHeadSubject { get; set; }

        public bool IsOptionalSubject { get; set; }

        /// <summary>
        /// Stored as text, so ordering by it compares strings, which puts "10" before "9".
        /// </summary>
        public string OrderLevel { get; set; }
    }
}
