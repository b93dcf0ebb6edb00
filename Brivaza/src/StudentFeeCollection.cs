/*
 * Defines an sqlite-net row for one fee payment. It records the receipt, the amount, the fee and
 * copies of student details such as name, admission number and class.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class StudentFeeCollection
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public DateTime PaidDate { get; set; }

        public string RecieptNumber { get; set; }

        /// <summary>
        /// IsCash, IsCard and IsDDCheque are separate booleans, and nothing here makes exactly one
        /// of them true.
        /// </summary>
        public bool IsCash { get; set; }

        public bool IsCard { get; set; }

        public bool IsDDCheque { get; set; }

        /// <summary>
        /// These student details are stored on the payment row instead of being read from another
        /// table.
        /// </summary>
        public string FirstName { get; set; }

        public string AdmissionNo { get; set; }

        public string ClassName { get; set; }

        public decimal PaidAmount { get; set; }

        public string FeesID { get; set; }

        public string FeesName { get; set; }
    }
}
