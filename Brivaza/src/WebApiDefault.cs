/*
 * Defines the JSON shapes that Newtonsoft.Json fills from web API replies about schools and login.
 * WebApiDefault is the shared envelope holding success, errorMessage and errorCode. Each subclass
 * adds a results member whose type differs per call: a list of SchoolItem for WebApiSchools and a
 * single LoginItem for WebApiLogin. LoginItem gathers the user record, the students with their
 * nested attendance, holiday, timetable and subject data, and the academic years and events whose
 * classes are declared in WebApiGlobal.cs. The types hold no logic or shared state; data enters
 * them by deserialization and leaves by reading properties.
 */
using System;
using System.Collections.Generic;

namespace Brivaza
{
    using Newtonsoft.Json;
    /// <summary>
    /// Base envelope for every reply class. A subclass inherits these three keys, so any reply can
    /// be checked for success before its results are read. If a key is absent from the JSON,
    /// success stays false and the other two stay null, so errorMessage is not guaranteed to be an
    /// empty list.
    /// </summary>
    public class WebApiDefault
    {
        [JsonProperty("success")]
        public Boolean success { get; set; }

        /// <summary>
        /// A list, so one reply can carry several messages.
        /// </summary>
        [JsonProperty("errorMessage")]
        public List<string> errorMessage { get; set; }

        [JsonProperty("errorCode")]
        public string errorCode { get; set; }
    }

    /// <summary>
    /// results here is an array of schools. An empty JSON array gives an empty list, and a missing
    /// key gives null.
    /// </summary>
    public class WebApiSchools:WebApiDefault
    {
        [JsonProperty ("results")]
        public List<SchoolItem> results { get; set; }
    }

    /// <summary>
    /// Every field except IsDeleted is a string, SchoolID included, so identifiers are kept as text
    /// and compare by exact characters.
    /// </summary>
    public class SchoolItem
    {
        [JsonProperty ("Code")]
        public string Code { get; set; }

        [JsonProperty ("EmailID")]
        public string EmailID { get; set; }

        [JsonProperty ("ImagePath")]
        public string ImagePath { get; set; }

        /// <summary>
        /// Kept as received; nothing in these classes filters deleted rows out.
        /// </summary>
        [JsonProperty ("IsDeleted")]
        public Boolean IsDeleted { get; set; }

        [JsonProperty ("Mobile")]
        public string Mobile { get; set; }

        [JsonProperty ("SchoolName")]
        public string SchoolName { get; set; }

        [JsonProperty ("WebSite")]
        public string WebSite { get; set; }

        [JsonProperty ("Location")]
        public string Location { get; set; }

        [JsonProperty ("FirmCode")]
        public string FirmCode { get; set; }

        [JsonProperty ("FirmUrl")]
        public string FirmUrl { get; set; }

        [JsonProperty ("SchoolID")]
        public string SchoolID { get; set; }
    }

    /// <summary>
    /// Unlike WebApiSchools, results here is one object, not an array. A JSON array under results
    /// cannot be deserialized into LoginItem, so Json.NET throws.
    /// </summary>
    public class WebApiLogin : WebApiDefault 
    {
        [JsonProperty ("results")]
        public LoginItem results { get; set; } 
    }

    /// <summary>
    /// Bundles what a login reply returns: one user plus lists of students, academic years and
    /// events. Each list is null if its key is absent.
    /// </summary>
    public class LoginItem
    {
        [JsonProperty ("loginTable")]
        public UserItem loginTable { get; set; }

        [JsonProperty ("studentDetails")]
        public List<StudentItem> studentDetails { get; set; }

        [JsonProperty ("academicYears")]
        public List<AcademicYearItem> academicYears { get; set; }

        [JsonProperty ("events")]
        public List<EventsItem> events { get; set; }
    }

    /// <summary>
    /// The role flags are independent booleans, so several can be true at once (for example IsStaff
    /// and IsParent), and nothing here enforces exclusivity. Role is a separate string beside them.
    /// </summary>
    public class UserItem
    {
        [JsonProperty ("IsAdmin")]
        public Boolean IsAdmin { get; set; }

        [JsonProperty ("UserID")]
        public string UserID { get; set; }

        [JsonProperty ("SchoolID")]
        public string SchoolID { get; set; }

        [JsonProperty ("IsStaff")]
        public Boolean IsStaff { get; set; }

        [JsonProperty ("IsStudent")]
        public Boolean IsStudent { get; set; }

        [JsonProperty ("IsParent")]
        public Boolean IsParent { get; set; }

        [JsonProperty ("IsDriver")]
        public Boolean IsDriver { get; set; }

        [JsonProperty ("IsDeleted")]
        public Boolean IsDeleted { get; set; }

        [JsonProperty ("IsAlumni")]
        public Boolean IsAlumni { get; set; }

        [JsonProperty ("IsHostel")]
        public Boolean IsHostel { get; set; }

        [JsonProperty ("Role")]
        public string Role { get; set; }
    }

    /// <summary>
    /// Most values are strings. DOB is the one scalar DateTime, and the nested members carry this
    /// student's attendance, holidays, timetable and subjects within the same login reply.
    /// </summary>
    public class StudentItem
    {
        [JsonProperty ("FirstName")]
        public string FirstName { get; set; }

        [JsonProperty ("LastName")]
        public string LastName { get; set; }

        [JsonProperty ("MiddleName")]
        public string MiddleName { get; set; }

        [JsonProperty ("AcademicYearID")]
        public string AcademicYearID { get; set; }

        [JsonProperty ("Class")]
        public string Class { get; set; }

        [JsonProperty ("Division")]
        public string Division { get; set; }

        [JsonProperty ("AdmissionNumber")]
        public string AdmissionNumber { get; set; }

        [JsonProperty ("RollNo")]
        public string RollNo { get; set; }

        [JsonProperty ("StudentID")]
        public string StudentID { get; set; }

        [JsonProperty ("MobileNumber")]
        public string MobileNumber { get; set; }

        [JsonProperty ("Email")]
        public string Email { get; set; }

        [JsonProperty ("ParentID")]
        public string ParentID { get; set; }

        [JsonProperty ("ClassID")]
        public string ClassID { get; set; }

        [JsonProperty ("DivisionID")]
        public string DivisionID { get; set; }

        [JsonProperty ("FatherName")]
        public string FatherName { get; set; }

        [JsonProperty ("MotherName")]
        public string MotherName { get; set; }

        [JsonProperty ("FatherNo")]
        public string FatherNo { get; set; }

        [JsonProperty ("MotherNo")]
        public string MotherNo { get; set; }

        [JsonProperty ("Address")]
        public string Address { get; set; }

        /// <summary>
        /// Non-nullable: a missing key leaves DateTime.MinValue, while an explicit JSON null makes
        /// Json.NET throw.
        /// </summary>
        [JsonProperty ("DOB")]
        public DateTime DOB { get; set; }

        [JsonProperty ("BloodGroup")]
        public string BloodGroup { get; set; }

        /// <summary>
        /// The JSON key must match the attribute exactly as spelled, as must the other Gaurdian
        /// keys below. Renaming the C# property does not change the wire name.
        /// </summary>
        [JsonProperty ("GaurdianName")]
        public string GaurdianName { get; set; }

        [JsonProperty ("GaurdianImageID")]
        public string GaurdianImageID { get; set; }

        [JsonProperty ("GaurdianEmailID")]
        public string GaurdianEmailID { get; set; }

        [JsonProperty ("GaurdianMobileNumber")]
        public string GaurdianMobileNumber { get; set; }

        [JsonProperty ("GenderString")]
        public string GenderString { get; set; }

        [JsonProperty ("StudentImageID")]
        public string StudentImageID { get; set; }

        [JsonProperty("StudentAttendances")]
        public List<StudentAttendanceMarkingItem> StudentAttendances { get; set; }

        [JsonProperty("studentHolidays")]
        public List<StudentHolidayItem> studentHolidays { get; set; }

        /// <summary>
        /// A single timetable object, unlike the three list members beside it.
        /// </summary>
        [JsonProperty("studentTimetable")]
        public StudentTimeTableItem studentTimetable { get; set; }

        [JsonProperty("studentSubjects")]
        public List<StudentSubjectItem> studentSubjects { get; set; }
    }

    /// <summary>
    /// Each date carries two separate half-day flags, so a record can hold any of four
    /// combinations, for example ForeNoon true and AfterNoon false.
    /// </summary>
    public class StudentAttendanceMarkingItem
    {
        [JsonProperty ("Date")]
        public DateTime Date { get; set; }

        [JsonProperty ("ForeNoon")]
        public Boolean ForeNoon { get; set; }

        [JsonProperty ("AfterNoon")]
        public Boolean AfterNoon { get; set; }
    }

    public class StudentHolidayItem
    {
        [JsonProperty ("HolidayID")]
        public string HolidayID { get; set; }

        [JsonProperty ("HolidayName")]
        public string HolidayName { get; set; }

        [JsonProperty ("FromDate")]
        public DateTime FromDate { get; set; }
    }

    /// <summary>
    /// TimeTableID appears here and in each StudentTimeTableBySyllabus row, so rows can be matched
    /// to this parent by equal strings.
    /// </summary>
    public class StudentTimeTableItem
    {
        [JsonProperty ("Days")]
        public string Days { get; set; }

        [JsonProperty ("TimeTableID")]
        public string TimeTableID { get; set; }

        [JsonProperty ("TimeTableDetailsBySyllabus")]
        public List<StudentTimeTableBySyllabus> TimeTableDetailsBySyllabus { get; set; }
    }

    public class StudentTimeTableBySyllabus
    {
        [JsonProperty ("DayType")]
        public string DayType { get; set; }

        /// <summary>
        /// Period is text, so an ordinal string sort places "10" before "2".
        /// </summary>
        [JsonProperty ("Period")]
        public string Period { get; set; }

        [JsonProperty ("SubjStaffId")]
        public string SubjStaffId { get; set; }

        [JsonProperty ("StaffName")]
        public string StaffName { get; set; }

        [JsonProperty ("Subject")]
        public string Subject { get; set; }

        [JsonProperty ("TimeTableID")]
        public string TimeTableID { get; set; }
    }

    public class StudentSubjectItem
    {
        [JsonProperty ("SubjectName")]
        public string SubjectName { get; set; }

        [JsonProperty ("SubjectID")]
        public string SubjectID { get; set; }

        [JsonProperty ("IsHeadSubject")]
        public Boolean IsHeadSubject { get; set; }

        [JsonProperty ("IsOptionalSubject")]
        public Boolean IsOptionalSubject { get; set; }

        [JsonProperty ("SubjectCode")]
        public string SubjectCode { get; set; }

        /// <summary>
        /// Also text: an ordinal sort ranks "10" ahead of "9".
        /// </summary>
        [JsonProperty ("OrderLevel")]
        public string OrderLevel { get; set; }
    }
}
