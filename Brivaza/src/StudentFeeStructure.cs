/*
 * Defines an sqlite-net row for one fee line in a student's fee structure. It holds the fee name,
 * a decimal amount and two month text fields.
 */
using SQLite;

namespace Brivaza
{
   public class StudentFeeStructure
    {

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public string Month { get; set; }

        /// <summary>
        /// Month1 is a second string field, stored separately from Month.
        /// </summary>
        public string Month1 { get; set; } 
         
         public string FeesName { get; set; }

        public decimal Amount { get; set; }
    }
}
