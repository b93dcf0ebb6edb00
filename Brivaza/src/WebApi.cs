/*
 * Each call becomes a request to the central API. The method either joins CGlobal.website_url_api,
 * an endpoint path and query values, or fills a form body, and then hands the result to a matching
 * WebserviceFunctions method, whose reply object it returns. Most methods read the active school's
 * firm_url and the current academic year, student, class or division from SessionHelpers, so those
 * values must be set before a call; MainPage sets CurrentEntityName when it appears. Each method
 * catches any exception thrown while awaiting its request and returns null instead, so callers
 * test the result for null rather than catching. The class keeps no fields, so the calls share no
 * state of their own and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brivaza
{
    public static class WebApi
    {
 
        public static async System.Threading.Tasks.Task<WebApiSchools> SchoolFetch(string firmurl, string access_token = "")
        {
            WebApiSchools ret;
            string ur = CGlobal.website_url_api + "/Student/GetSchool?firmurl=" + firmurl;
            try
            {
                // Any exception raised while awaiting the request, whatever its type, ends in the
                // catch below as a null result, and the exception itself is dropped; every method
                // in this class follows the same pattern.
                ret = await WebserviceFunctions.FetchSchool(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiLogin> IsUserExists(string username, string password, string access_token = "")
        {
            WebApiLogin ret;
            // Username and password pass through Uri.EscapeDataString, with null taken as empty.
            // So "a b&c" is sent as "a%20b%26c", and a null password is sent as an empty value.
            // The firm_url that follows is read from CurrentEntityName, so the school must be
            // chosen before a login check.
            string ur = CGlobal.website_url_api + "/Student/IsUserExist?username=" + Uri.EscapeDataString(username ?? "") +
                "&password=" + Uri.EscapeDataString(password ?? "") +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.VerifyLogin(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiExamCrystalReport> FetchExamCrystalReport(string AcademicYearID, string ClassID, string DivisionID, string StudentID,
            string TermID, string ExamCategoryID, string ExamID,int ReportID,string access_token = "")
        {
            WebApiExamCrystalReport ret;
            // Seven string IDs and the integer ReportID are appended in a fixed order, then
            // firm_url. String concatenation turns a null argument into nothing, so a null ClassID
            // yields "&ClassID=" with an empty value rather than an exception.
            string ur = CGlobal.website_url_api + "/Student/GenerateExamReport?" + "AcademicYearID=" + AcademicYearID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&StudentID=" + StudentID +
                "&TermID=" + TermID +
                "&ExamCategoryID=" + ExamCategoryID +
                "&ExamID=" + ExamID +
                "&ReportID=" + ReportID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchExamCrystalReport(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiFeeCollection> FeeCollectionFetch(string AcademicYearID, string StudentID, string access_token = "")
        {
            WebApiFeeCollection ret;
            // Both IDs come from the arguments rather than from SessionHelpers, so a caller can
            // ask about a year or student other than the session's.
            string ur = CGlobal.website_url_api + "/Student/GetFeeCollectionByStudent?AcademicYearID=" + AcademicYearID +
                "&StudentID=" + StudentID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchFeeCollection(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiFeeStructure> FeeStructureFetch(string AcademicYearID, string StudentID,
            string ClassID, string DivisionID, string access_token = "")
        {
            WebApiFeeStructure ret;
            // Adds class and division to the year and student, giving four query values before
            // firm_url.
            string ur = CGlobal.website_url_api + "/Student/GetFeeStructureByStudent?AcademicYearID=" + AcademicYearID +
                "&StudentID=" + StudentID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchFeeStructure(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiNews> NewsFetch(int roletypeid, string access_token = "")
        {
            WebApiNews ret;
            // roletypeid is an int, so it is written as plain digits; for example, 2 becomes
            // "roletypeid=2".
            string ur = CGlobal.website_url_api + "/Student/GetNews?roletypeid=" + roletypeid +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchNews(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiClassDivisionDetails> ClassDivisionDetailsFetch(
            int roletypeid, string userid, string academic_year_id, string access_token = "")
        {
            WebApiClassDivisionDetails ret;
            // This endpoint takes lower-case keys with underscores (roletypeid, userid,
            // academic_year_id), unlike the PascalCase keys most other calls use, so keep each key
            // exactly as written when editing.
            string ur = CGlobal.website_url_api + "/Student/GetClassDivisionByUserIdAndRoleTypeId?roletypeid=" + roletypeid +
                "&userid=" + userid +
                "&academic_year_id=" + academic_year_id +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchClassDivisionDetails(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiStudentRegularAttendance> StudentRegularAttendanceFetch(
            string AcademicYearID, string ClassID, string DivisionID, string TermID, DateTime AttendenceDate, string access_token = "")
        {
            WebApiStudentRegularAttendance ret;
            // Builds a day/month/year string. The month gets a leading zero below 10, but the day
            // does not. So day 5 of month 3 gives "5/03/" followed by the year, and day 12 of
            // month 11 gives "12/11/" followed by the year.
            string month = "0" + AttendenceDate.Month;
            string monthval = AttendenceDate.Month > 9 ? AttendenceDate.Month.ToString() : month;
            string iDate = AttendenceDate.Day + "/" + monthval + "/" + AttendenceDate.Year;
            string ur = CGlobal.website_url_api + "/Student/GetStudentList?AcademicYearID=" + AcademicYearID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&TermID=" + TermID +
                "&AttendenceDate=" + iDate +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchStudentRegularAttendanceFetch(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiFeesDetailsOfStudents> GetFeesDetailsOfStudents(string Mode, string access_token = "")
        {
            WebApiFeesDetailsOfStudents ret;
            // Year and student come from SessionHelpers, so only Mode varies from call to call; it
            // is appended as given.
            string ur = CGlobal.website_url_api + "/Student/GetFeesDetailsOfStudents?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&StudentID=" + SessionHelpers.CurrentStudentsID +
                "&Mode=" + Mode +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchFeesDetailsOfStudents(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Posts fee particulars as a form body to the same endpoint that GetFeesDetailsOfStudents
        /// reads by query string. The Count read and the content below sit before the try, so a
        /// null dictionary throws to the caller instead of becoming null.
        /// </summary>
        public static async System.Threading.Tasks.Task<WebApiFeesDetailsOfStudents> GetParticularFeesDetailsOfStudent(Dictionary<string, string> particulars, string Mode, string access_token = "")
        {
            WebApiFeesDetailsOfStudents ret;
            string ur = CGlobal.website_url_api + "/Student/GetFeesDetailsOfStudents";
            FormUrlEncodedContent _content;
            // The count is taken before the session keys below are added and uses integer division
            // by three. So a dictionary that arrives with 6 entries gives 2, and one with 7 also
            // gives 2.
            int total_puticulars = particulars.Count / 3;

            // Each session key is added only when the caller has not supplied it, so a caller's
            // own AcademicYearID, StudentID, Mode, firm_url or total_puticulars value wins. The
            // caller's dictionary is changed in place and keeps these keys after the call.
            if (!particulars.ContainsKey("AcademicYearID"))
            {
                particulars.Add("AcademicYearID", SessionHelpers.CurrentAcademicYearID);
            }
            if (!particulars.ContainsKey("StudentID"))
            {
                particulars.Add("StudentID", SessionHelpers.CurrentStudentsID);
            }
            if (!particulars.ContainsKey("Mode"))
            {
                particulars.Add("Mode", Mode);
            }
            if (!particulars.ContainsKey("firm_url"))
            {
                particulars.Add("firm_url", SessionHelpers.CurrentEntityName);

            }
            if (!particulars.ContainsKey("total_puticulars"))
            {
                particulars.Add("total_puticulars", total_puticulars.ToString());

            }
              // FormUrlEncodedContent encodes every key and value itself, so the values put into
              // the dictionary need no escaping of their own.
              _content = new FormUrlEncodedContent(particulars);
            try
            {
                ret = await WebserviceFunctions.AsyncPostOnlineFee(ur, _content, "");
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiFeesDetailsOfStudents> GetFeeBalanceAdvanceAmount(string access_token = "")
        {
            WebApiFeesDetailsOfStudents ret;
            string ur = CGlobal.website_url_api + "/Student/GetFeeBalanceAdvanceAmount";
            // Only the session's year, student and firm_url are posted. The reply is read through
            // the same AsyncPostOnlineFee method and type as the particulars post above.
            var _content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "AcademicYearID", SessionHelpers.CurrentAcademicYearID },
                { "StudentID", SessionHelpers.CurrentStudentsID },
                { "firm_url", SessionHelpers.CurrentEntityName},
            });
            try
            {
                ret = await WebserviceFunctions.AsyncPostOnlineFee(ur, _content, "");
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiStudentCircular> StudentCircularFetch(string AcademicYearID, 
            string ClassID, string access_token = "")
        {
            WebApiStudentCircular ret;
            // Uses lower-case keys academic_year_id and class_id and sends no student or division,
            // so the result depends on year and class alone.
            string ur = CGlobal.website_url_api + "/Student/GetCircularByStudentID?academic_year_id=" + AcademicYearID +
                "&class_id=" + ClassID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchStudentCircular(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiAssignmentOfStudents> GetAssignmentOfStudents(string Type, string access_token = "")
        {
            WebApiAssignmentOfStudents ret;
            // Starts from the homework address. Type "2" swaps it for the activity endpoint and
            // Type "3" for the project endpoint; any other value, null included, keeps homework.
            // All three addresses send the same five SessionHelpers values.
            string ur = CGlobal.website_url_api + "/Student/GetAssignmentHomework?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&StudentID=" + SessionHelpers.CurrentStudentsID +
                "&ClassID=" + SessionHelpers.CurrentStudentClassID +
                "&DivisionID=" + SessionHelpers.CurrentStudentDivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;

            //For Activity
            if (Type == "2")
            {
                ur = CGlobal.website_url_api + "/Student/GetAssignmentActivity?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&StudentID=" + SessionHelpers.CurrentStudentsID +
                "&ClassID=" + SessionHelpers.CurrentStudentClassID +
                "&DivisionID=" + SessionHelpers.CurrentStudentDivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            }
            // For Project
            else if(Type == "3") 
            {
                ur = CGlobal.website_url_api + "/Student/GetAssignmentProject?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                    "&StudentID=" + SessionHelpers.CurrentStudentsID +
                    "&ClassID=" + SessionHelpers.CurrentStudentClassID +
                    "&DivisionID=" + SessionHelpers.CurrentStudentDivisionID +
                    "&firm_url=" + SessionHelpers.CurrentEntityName;

            }
            try
            {
                ret = await WebserviceFunctions.FetchAssignmentOfStudents(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiAssignmentSaveOfStudents> PostAssignmentOfStudent(string Comments, string Description,
            string FilePath, string MasterID, string Type, string access_token = "")
        {
            WebApiAssignmentSaveOfStudents ret;
            string ur = CGlobal.website_url_api + "/Student/SaveStudentHomeWork";
            // Every field travels in the form body, so free text in Comments, Description and
            // FilePath is encoded by FormUrlEncodedContent rather than by this method. SchoolID
            // comes from SessionHelpers.CurrentSchoolID, so the school must be set first.
            var _content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "AcademicYearID", SessionHelpers.CurrentAcademicYearID },
                { "StudentID", SessionHelpers.CurrentStudentsID },
                { "Type", Type },
                { "firm_url", SessionHelpers.CurrentEntityName},
                { "Comments", Comments},
                { "Description", Description},
                { "FilePath", FilePath},
                { "MasterID", MasterID},
                { "SchoolID", SessionHelpers.CurrentSchoolID},
            });
            try
            {
                ret = await WebserviceFunctions.AsyncPostAssignmentStudent(ur, _content, "");
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiStaffParentChat> StaffParentChatFetch(string AcademicYearID, string StudentID, string ClassID, string DivisionID, string access_token = "")
        {
            WebApiStaffParentChat ret;
            // Reads the chat for the given year, student, class and division, all taken from the
            // arguments.
            string ur = CGlobal.website_url_api + "/Student/GetParentChats?AcademicYearID=" + AcademicYearID +
                "&StudentID=" + StudentID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchStaffParentChat(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiStaffParentChat> SaveStaffParentChat(string StudentID,
            string Message, string ClassID, string DivisionID, string AcademicYearID, string StaffID, bool IsFromStudent,string access_token = "")
        {
            WebApiStaffParentChat ret;
            string ur = CGlobal.website_url_api + "/Student/ParentSendNewMsgSave";

            // The dictionary is filled with Add, so each key may appear only once. A repeated key
            // would throw ArgumentException here, before the try, instead of producing a null
            // result.
            var xdict = new Dictionary<string, string>();
            xdict.Add("AcademicYearID", SessionHelpers.CurrentAcademicYearID);
            xdict.Add("StudentID", SessionHelpers.CurrentStudentsID);
            xdict.Add("Message", Message);
            // firm_url is URL-decoded before it goes into the form, and the form encodes it again,
            // so a stored "a%20b" is sent as "a+b". The other form posts pass CurrentEntityName
            // unchanged.
            xdict.Add("firm_url", System.Web.HttpUtility.UrlDecode(SessionHelpers.CurrentEntityName));
            xdict.Add("ClassID", ClassID);
            xdict.Add("DivisionID", DivisionID);
            xdict.Add("StaffID", StaffID);
            // bool.ToString gives "True" or "False", so that capitalised text is what the endpoint
            // receives.
            xdict.Add("IsFromStudent", IsFromStudent.ToString());
            xdict.Add("SchoolID", SessionHelpers.CurrentSchoolID);
            var _content = new FormUrlEncodedContent(xdict);
            try
            {
                ret = await WebserviceFunctions.AsyncPostStaffParentChat(ur, _content, "");
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        //GetExamSettings
        public static async System.Threading.Tasks.Task<WebApiExamSettings> GetExamSettings(string access_token = "")
        {
            WebApiExamSettings ret;
            // Keyed by the session's year and school, with no student, class or division value.
            string ur = CGlobal.website_url_api + "/Student/GetExamSettings?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&SchoolID=" + SessionHelpers.CurrentSchoolID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchExamSettings(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiPTCStaffList> GetPTCStaffList(string access_token = "")
        {
            WebApiPTCStaffList ret;
            // Four session values (year, school, class and division) select the staff list, so all
            // four must be set before this call.
            string ur = CGlobal.website_url_api + "/Student/GetParentChatStaffList?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&SchoolID=" + SessionHelpers.CurrentSchoolID +
                "&ClassID=" + SessionHelpers.CurrentStudentClassID +
                "&DivisionID=" + SessionHelpers.CurrentStudentDivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchPTCStaffList(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiPostPushNotification> PostPushNotificationDetails(
            string token, string deviceid , string access_token = "")
        {
            WebApiPostPushNotification ret;
            string ur = CGlobal.website_url_api + "/Student/UserPushNotificationDetails";
            // UserID carries the session's student ID. The seven Device fields come from
            // CGlobal.GetDeviceInfo, where DeviceType is always "Physical" and an unknown key
            // would give an empty string. deviceid and token are sent as given.
            var _content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "AcademicYearID", SessionHelpers.CurrentAcademicYearID },
                { "UserID", SessionHelpers.CurrentStudentsID },
                { "UserTypeID", "4" },
                { "firm_url", SessionHelpers.CurrentEntityName},
                { "DeviceType", CGlobal.GetDeviceInfo("DeviceType") },
                { "DeviceIdiom", CGlobal.GetDeviceInfo("DeviceIdiom") },
                { "DeviceManufacturer", CGlobal.GetDeviceInfo("DeviceManufacturer") },
                { "DeviceModel", CGlobal.GetDeviceInfo("DeviceModel") },
                { "DeviceName", CGlobal.GetDeviceInfo("DeviceName") },
                { "DevicePlatform", CGlobal.GetDeviceInfo("DevicePlatform") },
                { "DeviceVersion", CGlobal.GetDeviceInfo("DeviceVersion") },
                { "DeviceID", deviceid},
                { "DeviceToken", token } ,
            });
            try
            {
                ret = await WebserviceFunctions.AsyncPostPushNotificationDetails(ur, _content, "");
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiOnlineClass> OnlineClassFetch(string StudentID, string access_token = "")
        {
            WebApiOnlineClass ret;
            // Sends only the student and firm_url, so the result is not narrowed here to the
            // session's year, class or division.
            string ur = CGlobal.website_url_api + "/Student/GetStudentOnlineClasses?StudentID=" + StudentID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchOnlineClass(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiSubjectChapter> GetSubjectsAndChapters(string ClassID, string DivisionID, string access_token = "")
        {
            WebApiSubjectChapter ret;
            // Year comes from the session, while class and division come from the arguments.
            string ur = CGlobal.website_url_api + "/Student/GetSubjectsAndChapters?AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchSubjectsAndChapters(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }


        // GetTodaysSession
        public static async System.Threading.Tasks.Task<WebApiElessonSession> GetElessonSession(string TodayDate, string ClassID, string DivisionID,
            string ChapterID,string access_token = "")
        {
            WebApiElessonSession ret;
            // TodayDate is appended as given, so it must already be in the text form the endpoint
            // reads; the academic year comes from the session.
            string ur = CGlobal.website_url_api + "/Student/GetTodaysSession?TodayDate=" + TodayDate + 
                "&AcademicYearID=" + SessionHelpers.CurrentAcademicYearID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchElessonSession(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiElesson> GetElesson(
            string UploadID, string StudentID, string access_token = "")
        {
            WebApiElesson ret;
            // Selects one uploaded lesson by UploadID, together with the student it is read for.
            string ur = CGlobal.website_url_api + "/Student/GetELessonDetails?UploadID=" + UploadID +
                "&StudentID=" + StudentID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchElessonDetails(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiGoogleMeet> GoogleMeetingsFetch(string AcademicYearID, 
            string StudentID,string ClassID,string DivisionID, string access_token = "")
        {
            WebApiGoogleMeet ret;
            // All four IDs come from the arguments; none is read from SessionHelpers here.
            string ur = CGlobal.website_url_api + "/Student/GetGoogleMeetByStudent?AcademicYearID=" + AcademicYearID +
                "&StudentID=" + StudentID +
                "&ClassID=" + ClassID +
                "&DivisionID=" + DivisionID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.FetchGoogleMeetings(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }


        public static async System.Threading.Tasks.Task<WebApiSaveAnswer> SaveMcqAnswer(string StudentID, long ExerciseID, 
            long QuestionID,long AnswerID, string access_token = "")
        {
            WebApiSaveAnswer ret;
            // The three IDs are longs and are written as plain digits. The three answer savers
            // share the reply type and the SaveElessonAnswer method, and they differ only in
            // endpoint and in how the answer value is written.
            string ur = CGlobal.website_url_api + "/Student/SaveElessonMCQAnswer?StudentID=" + StudentID +
                "&ExerciseID=" + ExerciseID +
                "&QuestionID=" + QuestionID +
                "&AnswerID=" + AnswerID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.SaveElessonAnswer(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }


        public static async System.Threading.Tasks.Task<WebApiSaveAnswer> SaveTfAnswer(string StudentID, long ExerciseID,
           long QuestionID, bool AnswerID, string access_token = "")
        {
            WebApiSaveAnswer ret;
            // AnswerID here is a bool, so the query ends in "AnswerID=True" or "AnswerID=False"
            // before firm_url.
            string ur = CGlobal.website_url_api + "/Student/SaveElessonTFAnswer?StudentID=" + StudentID +
                "&ExerciseID=" + ExerciseID +
                "&QuestionID=" + QuestionID +
                "&AnswerID=" + AnswerID +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.SaveElessonAnswer(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }

        public static async System.Threading.Tasks.Task<WebApiSaveAnswer> SaveDescriptiveAnswer(string StudentID, long ExerciseID,
          long QuestionID, string Answer, string access_token = "")
        {
            WebApiSaveAnswer ret;
            // The free-text answer is escaped, with null taken as empty, so "2 + 2" is sent as
            // "2%20%2B%202". This keeps "&", "+" and spaces in an answer from splitting or
            // changing the query.
            string ur = CGlobal.website_url_api + "/Student/SaveElessonDescriptieAnswer?StudentID=" + StudentID +
                "&ExerciseID=" + ExerciseID +
                "&QuestionID=" + QuestionID +
                "&answer=" + Uri.EscapeDataString(Answer ?? "") +
                "&firm_url=" + SessionHelpers.CurrentEntityName;
            try
            {
                ret = await WebserviceFunctions.SaveElessonAnswer(ur, access_token);
            }
            catch (Exception ex)
            {
                ret = null;
            }
            return ret;
        }
    }
}
