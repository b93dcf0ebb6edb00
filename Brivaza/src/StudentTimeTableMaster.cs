/*
 * Defines an sqlite-net row that holds a TimeTableID, an integer Days value, a StudentID and an
 * AcademicYearID.
 */
using SQLite;

namespace Brivaza
{
    public class StudentTimeTableMaster
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public int Days { get; set; }

        public string TimeTableID { get; set; }
    }
}
