/*
 * SQLite row caching one circular for a class and year, with its title, text, link, file path,
 * delete flag and who created or changed it and when.
 */
using System;
using SQLite;

namespace Brivaza
{
    /// <summary>
    /// Cached circular of a class and academic year.
    /// </summary>
    public class StudentCircular
    {
        /// <summary>
        /// Local key only; CircularMasterID holds the server's ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string CircularMasterID { get; set; }

        public string Title { get; set; }

        public string Circular { get; set; }

        public string Link { get; set; }

        public string FilePath { get; set; }

        public string AcademicYearID { get; set; }

        public string ClassID { get; set; }

        public string SchoolID { get; set; }

        public bool IsDeleted { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime ModifiedOn { get; set; }
    }
}
