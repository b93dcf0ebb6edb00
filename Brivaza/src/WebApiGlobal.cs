/*
 * Declares more Newtonsoft.Json reply shapes for fees, news, class divisions and attendance. It
 * also declares AcademicYearItem and EventsItem, which LoginItem in WebApiDefault.cs holds as
 * lists. Each WebApi class here derives from WebApiDefault, so it shares the success and error
 * keys and adds a results list of its own item type. The item classes only hold values; Json.NET
 * maps each JSON key named in a JsonProperty attribute onto its property.
 */
using System;
using System.Collections.Generic;
namespace Brivaza
{
    using Newtonsoft.Json;

    /// <summary>
    /// StartDate and EndDate are non-nullable, so an explicit JSON null in either throws during
    /// deserialization. Nothing here checks that at most one year has IsCurrent set.
    /// </summary>
    public class AcademicYearItem
    {
        [JsonProperty ("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty ("AcademicYearName")]
        public string AcademicYearName { get; set; }

        [JsonProperty ("StartDate")]
        public DateTime StartDate { get; set; }

        [JsonProperty ("EndDate")]
        public DateTime EndDate { get; set; }

        [JsonProperty ("IsDeleted")]
        public Boolean IsDeleted { get; set; }

        [JsonProperty ("IsCurrent")]
        public Boolean IsCurrent { get; set; }
    }

    public class WebApiFeeCollection : WebApiDefault 
    {
        [JsonProperty ("results")]
        public List<FeeCollectionItem> results { get; set; } 
    }

    /// <summary>
    /// The payment method comes as three separate flags, and the class does not require exactly one
    /// of them to be true.
    /// </summary>
    public class FeeCollectionItem
    {
        [JsonProperty ("PaidDate")]
        public DateTime PaidDate { get; set; }

        /// <summary>
        /// The wire key must match the attribute's spelling exactly.
        /// </summary>
        [JsonProperty ("RecieptNumber")]
        public string RecieptNumber { get; set; }

        [JsonProperty ("IsCash")]
        public Boolean IsCash { get; set; }

        [JsonProperty ("IsCard")]
        public Boolean IsCard { get; set; }

        [JsonProperty ("IsDDCheque")]
        public Boolean IsDDCheque { get; set; }

        [JsonProperty ("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty ("AdmissionNo")]
        public string AdmissionNo { get; set; }

        [JsonProperty ("ClassName")]
        public string ClassName { get; set; }

        /// <summary>
        /// decimal keeps base-10 amounts exact: 0.1 plus 0.2 gives 0.3, which double arithmetic
        /// does not.
        /// </summary>
        [JsonProperty ("PaidAmount")]
        public decimal PaidAmount { get; set; }

        [JsonProperty ("FeesID")]
        public string FeesID { get; set; }

        [JsonProperty ("FeesName")]
        public string FeesName { get; set; }
    }

    public class WebApiFeeStructure : WebApiDefault 
    {
        [JsonProperty ("results")]
        public List<FeeStructureItem> results { get; set; } 
    }

    /// <summary>
    /// Month and Month1 are separate keys, both kept as text. Amount is decimal, like PaidAmount.
    /// </summary>
    public class FeeStructureItem
    {
        [JsonProperty ("Month")]
        public string Month { get; set; }


        [JsonProperty ("Month1")]
        public string Month1 { get; set; }

        [JsonProperty ("FeesName")]
        public string FeesName { get; set; }

        [JsonProperty ("Amount")]
        public decimal Amount { get; set; }
    }

    public class WebApiNews:WebApiDefault
    {
        [JsonProperty ("results")]
        public List<NewsItem> results { get; set; }
    }

    public class NewsItem
    {
        [JsonProperty ("Heading")]
        public string Heading { get; set; }

        [JsonProperty ("Subheading")]
        public string Subheading { get; set; }

        [JsonProperty ("News")]
        public string News { get; set; }

        /// <summary>
        /// Non-nullable, so a JSON null here throws, while a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty ("ExpireOn")]
        public DateTime ExpireOn { get; set; }

        [JsonProperty ("Priority")]
        public Int32 Priority { get; set; }

        /// <summary>
        /// This key is "Isdeleted" with a lower-case d, which differs from the IsDeleted keys in
        /// the other classes.
        /// </summary>
        [JsonProperty ("Isdeleted")]
        public Boolean Isdeleted { get; set; }

        [JsonProperty ("IsStaff")]
        public Boolean IsStaff { get; set; }

        [JsonProperty ("IsStudent")]
        public Boolean IsStudent { get; set; }

        [JsonProperty ("IsParent")]
        public Boolean IsParent { get; set; }

        [JsonProperty ("CreatedOn")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty ("UserID")]
        public string UserID { get; set; }

        /// <summary>
        /// Nullable, so a missing or null key reads as null, which stays distinct from an explicit
        /// false.
        /// </summary>
        [JsonProperty ("IsSeen")]
        public Boolean? IsSeen { get; set; }
    }

    public class EventsItem
    {
        /// <summary>
        /// EventID is numeric here, while most other IDs in these classes are strings.
        /// </summary>
        [JsonProperty ("EventID")]
        public Int32 EventID { get; set; }

        [JsonProperty ("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Fromdate and Todate are nullable, so a JSON null is accepted and gives null, where the
        /// non-nullable DateTime fields elsewhere would throw.
        /// </summary>
        [JsonProperty ("Fromdate")]
        public DateTime? Fromdate { get; set; }

        [JsonProperty ("EventName")]
        public string EventName { get; set; }

        [JsonProperty ("Todate")]
        public DateTime? Todate { get; set; }
    }

    public class WebApiClassDivisionDetails:WebApiDefault
    {
        [JsonProperty ("results")]
        public List<ClassDivisionItem> results { get; set; }
    }

    public class ClassDivisionItem
    {
        [JsonProperty ("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty ("ClassName")]
        public string ClassName { get; set; }

        [JsonProperty ("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty ("DivisionName")]
        public string DivisionName { get; set; }

        [JsonProperty ("SchoolLevelName")]
        public string SchoolLevelName { get; set; }

        [JsonProperty ("StudentCount")]
        public Int32 StudentCount { get; set; }
    }
    public class WebApiStudentRegularAttendance : WebApiDefault
    {
        [JsonProperty("results")]
        public List<StudentRegularAttendanceModel> results { get; set; }
    }

    /// <summary>
    /// Each row ties a StudentID to an AttendanceDate and carries the same pair of half-day flags
    /// as StudentAttendanceMarkingItem.
    /// </summary>
    public class StudentRegularAttendanceModel
    {
        [JsonProperty("StudentAttendanceID")]
        public string StudentAttendanceID { get; set; }

        [JsonProperty("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty("AttendanceDate")]
        public DateTime AttendanceDate { get; set; }

        [JsonProperty("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty("FullName")]
        public string FullName { get; set; }

        [JsonProperty("IsForenoon")]
        public Boolean IsForenoon { get; set; }

        [JsonProperty("IsAfternoon")]
        public Boolean IsAfternoon { get; set; }

        /// <summary>
        /// RollNo is text here, as it is in StudentItem.
        /// </summary>
        [JsonProperty("RollNo")]
        public String RollNo { get; set; }

        /// <summary>
        /// Indicates that attendance is already marked
        /// </summary>
        [JsonProperty("alreadymarked")]
        public Boolean alreadymarked { get; set; }

        [JsonProperty("StudentImageID")]
        public String StudentImageID { get; set; }
    }
    /// <summary>
    /// Same envelope, with results holding a list of FeesDetailsOfStudentsItem.
    /// </summary>
    public class WebApiFeesDetailsOfStudents:WebApiDefault
    {
        [JsonProperty ("results")]
        public List<FeesDetailsOfStudentsItem> results { get; set; }
    }
}
