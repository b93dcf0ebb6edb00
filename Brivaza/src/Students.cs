/*
 * Defines an sqlite-net row for one student's profile in an academic year. It holds contact
 * details, parent names and numbers, class and division, roll and admission numbers, address, date
 * of birth, blood group and an image identifier.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class Students
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// StudentID is text and separate from the auto-incremented Id.
        /// </summary>
        public string StudentID { get; set; }

        public string AcademicYearID { get; set; }

        public string Name { get; set; }

        public string MobileNumber { get; set; }

        public string Email { get; set; }

        public string ParentID { get; set; }

        /// <summary>
        /// The identifiers ClassID and DivisionID are stored next to the display values Class and
        /// Division.
        /// </summary>
        public string ClassID { get; set; }

        public string DivisionID { get; set; }

        public string Class { get; set; }

        public string Division { get; set; }

        public string RollNo { get; set; }

        public string AdmissionNo { get; set; }

        public string FatherName { get; set; }

        public string MotherName { get; set; }

        public string FatherNo { get; set; }

        public string MotherNo { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so a row with no date of birth set holds DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime DOB { get; set; }

        public string BloodGroup { get; set; }

        public string StudentImageID { get; set; }
    }
}
