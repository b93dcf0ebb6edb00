using System;
using SQLite;

namespace Brivaza
{
    /// <summary>
    /// Cached academic year, listed by the dashboard's year picker.
    /// </summary>
    public class AcademicYearDetails
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string AcademicYearID { get; set; }

        public string AcademicYearName { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool IsCurrent { get; set; }

        public bool IsDeleted { get; set; }
    }
}
