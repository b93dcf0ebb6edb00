/*
 * Pulls data from a web API and stores it in the local database, one refresh method per kind of
 * data. Most methods follow the same steps: call one WebApi fetch, check that the response holds
 * results, delete the matching local rows through App.Database, then map each item into a new row
 * and save it. Login does the most work. It clears the per-user tables, saves the login user, each
 * student with that student's attendance, holidays, subjects and timetable, then the academic
 * years and events, and finally records the first student and the chosen academic year in
 * SessionHelpers. StaffParentChats hands its response to SaveStaffParentChats, which merges by
 * message IDs instead of replacing rows. SaveStaffParentChats has no try of its own, so its
 * exceptions reach its caller. GenerateExamCrystalReport stores nothing and returns the fetched
 * bytes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Brivaza
{
    /// <summary>
    /// Pulls data from the web API into the local database. Each method swallows every exception
    /// and reports failure as false or null, so callers only ever see success or failure, never the
    /// cause.
    /// </summary>
    class GlobalFunctions
    {
        /// <summary>
        /// Replaces the cached school list with the one fetched for firmurl. The old rows are
        /// deleted only once a non-empty list has arrived, so an empty or failed fetch leaves the
        /// previous list in place and returns false.
        /// </summary>
        public static async Task<bool> School(string firmurl)
        {
            // The try covers the fetch, the delete and every insert, so an exception from any of
            // them lands in the empty catch and falls through to the return false at the end.
            try
            {
                // The response is dereferenced on the next line without a null check, so if
                // SchoolFetch returns null, that line throws and the catch turns it into false.
                WebApiSchools webApiSchools = await WebApi.SchoolFetch(firmurl);
                // The && short-circuits, so Count is read only when results is non-null.
                if (webApiSchools.results != null && webApiSchools.results.Count > 0)
                {
                    // Clears the table before inserting, so schools missing from the new response
                    // do not linger. If an insert fails partway, the catch returns false and
                    // leaves a partial list.
                    await App.Database.DeleteSchoolAllAsync();

                    // Items are not checked for repeated SchoolID values here; each item in the
                    // response is passed to SaveSchoolAsync in turn.
                    foreach (SchoolItem result in webApiSchools.results)
                    {
                        // FirmUrl and FirmCode are taken from each item, not from the firmurl
                        // argument, so the stored values are whatever the server returned.
                        School school = new School();
                        school.Code = result.Code;
                        school.EmailID = result.EmailID;
                        school.ImagePath = result.ImagePath;
                        school.Location = result.Location;
                        school.Mobile = result.Mobile;
                        school.SchoolName = result.SchoolName;
                        school.WebSite = result.WebSite;
                        school.FirmCode = result.FirmCode;
                        school.FirmUrl = result.FirmUrl;
                        school.SchoolID = result.SchoolID;
                        // Each save is awaited before the next item is mapped, so rows are written
                        // one at a time in response order.
                        await App.Database.SaveSchoolAsync(school);
                    }

                    // Reached only after every item has been saved without an exception.
                    return true;
                }                
            }
            catch (Exception)
            {
            }
            // Reached when results is null or empty, or after the catch has swallowed an
            // exception.
            return false;
        }
        /// <summary>
        /// Signs in and rebuilds the per-user cache. It returns true only when the server reports
        /// success and gives a login row with a UserID. Any exception, including an empty
        /// studentDetails list, returns false.
        /// </summary>
        public static async Task<bool> Login(string username, string password)
        {
            // isSuccess starts false and becomes true only at the end of the innermost branch.
            // Every early exit from the nested checks, and every exception, therefore returns
            // false.
            bool isSuccess = false;
            try
            {
                // Unlike the other fetches in this class, the result of IsUserExists is
                // null-checked before use.
                WebApiLogin webApiLogin = await WebApi.IsUserExists(username, password);
                // When success is false, nothing local is touched, so the cache of whoever signed
                // in before stays intact.
                if (webApiLogin != null && webApiLogin.success)
                {
                    if (webApiLogin.results != null)
                    {
                        if (webApiLogin.results.loginTable != null)
                        {
                            // These three nested checks guard results, loginTable and UserID in
                            // turn. They are the only null checks before the deletes run.
                            if (webApiLogin.results.loginTable.UserID != null)
                            {
                                // These deletes run before any insert, so a failure after this
                                // point leaves the previous user's data gone and the new data
                                // incomplete.
                                await App.Database.DeleteLoginUserAllAsync();
                                await App.Database.DeleteStudentsAllAsync();
                                await App.Database.DeleteStudentAttendanceAllAsync();
                                await App.Database.DeleteStudentHolidayAllAsync();
                                await App.Database.DeleteStudentSubjectAllAsync();
                                await App.Database.DeleteStudentTimeTableDetailsAllAsync();
                                await App.Database.DeleteAcademicYearDetailsAllAsync();
                                // LoginUser is filled in memory and saved once, after all its
                                // fields, including RoleTypeId, have been set.
                                LoginUser loginUser = new LoginUser();
                                // The login user's fields come from the first student record, so
                                // studentDetails must hold at least one entry; otherwise indexing
                                // throws and the login fails.
                                loginUser.Email = webApiLogin.results.studentDetails[0].AdmissionNumber;
                                // The Email field set on the line above holds the first student's
                                // AdmissionNumber, and Image here holds that student's
                                // StudentImageID.
                                loginUser.Image = webApiLogin.results.studentDetails[0].StudentImageID;
                                loginUser.MobileNumber = webApiLogin.results.studentDetails[0].MobileNumber;
                                // Name joins first, middle and last names with single spaces. An
                                // empty or null middle name leaves a double space, for example "A"
                                // + " " + "" + " " + "B" gives "A  B".
                                loginUser.Name = webApiLogin.results.studentDetails[0].FirstName + " " + webApiLogin.results.studentDetails[0].MiddleName + " " + webApiLogin.results.studentDetails[0].LastName;
                                // Role is copied as given. RoleTypeId below is derived separately
                                // from the boolean flags, and the two are not compared with each
                                // other.
                                loginUser.Role = webApiLogin.results.loginTable.Role;
                                // The flags are checked in this fixed order, and the first true
                                // one wins. For example, a user flagged both IsParent and IsStaff
                                // gets 4, not 2. If no flag is set, RoleTypeId keeps its default.
                                if (webApiLogin.results.loginTable.IsAdmin)
                                {
                                    // The codes are Admin 1, Staff 2, Student 3, Parent 4, Driver
                                    // 5, Hostel 6 and Alumni 7, but the tests run Admin, Alumni,
                                    // Driver, Hostel, Parent, Staff, Student. For example, a user
                                    // flagged IsAlumni and IsStudent gets 7.
                                    loginUser.RoleTypeId = 1;
                                }
                                else if (webApiLogin.results.loginTable.IsAlumni)
                                {
                                    loginUser.RoleTypeId = 7;
                                }
                                else if (webApiLogin.results.loginTable.IsDriver)
                                {
                                    loginUser.RoleTypeId = 5;
                                }
                                else if (webApiLogin.results.loginTable.IsHostel)
                                {
                                    loginUser.RoleTypeId = 6;
                                }
                                else if (webApiLogin.results.loginTable.IsParent)
                                {
                                    loginUser.RoleTypeId = 4;
                                }
                                else if (webApiLogin.results.loginTable.IsStaff)
                                {
                                    loginUser.RoleTypeId = 2;
                                }
                                else if (webApiLogin.results.loginTable.IsStudent)
                                {
                                    loginUser.RoleTypeId = 3;
                                }
                                // UserID is non-null here because the branch is entered only after
                                // the check above.
                                loginUser.UserID = webApiLogin.results.loginTable.UserID;
                                // The tables were cleared above, so after this save the login
                                // table holds just this user's row, assuming the save does not
                                // merge with other rows.
                                await App.Database.SaveLoginUserAsync(loginUser);
                                // Every entry in studentDetails is stored, not just the first.
                                // Each student's child lists are written right after that student,
                                // so the rows are saved student by student.
                                foreach (StudentItem st_item in webApiLogin.results.studentDetails)
                                {
                                    Students students = new Students();
                                    students.Address = st_item.Address;
                                    students.AcademicYearID = st_item.AcademicYearID;
                                    students.AdmissionNo = st_item.AdmissionNumber;
                                    students.BloodGroup = st_item.BloodGroup;
                                    students.Class = st_item.Class;
                                    students.ClassID = st_item.ClassID;
                                    students.Division = st_item.Division;
                                    students.DivisionID = st_item.DivisionID;
                                    students.DOB = st_item.DOB;
                                    students.Email = st_item.Email;
                                    students.FatherName = st_item.FatherName;
                                    students.FatherNo = st_item.FatherNo;
                                    students.MobileNumber = st_item.MobileNumber;
                                    students.MotherName = st_item.MotherName;
                                    students.MotherNo = st_item.MotherNo;
                                    // Built the same way as the login user's Name above, with the
                                    // same double space when the middle name is empty.
                                    students.Name = st_item.FirstName + " " + st_item.MiddleName + " " + st_item.LastName;
                                    students.ParentID = st_item.ParentID;
                                    students.RollNo = st_item.RollNo;
                                    students.StudentID = st_item.StudentID;
                                    students.StudentImageID = st_item.StudentImageID;
                                    // The student row is saved before its child rows. The child
                                    // rows take StudentID and AcademicYearID from this parent
                                    // item, not from anything in the child items.
                                    await App.Database.SaveStudentsAsync(students);
                                    // The attendance, holiday and subject lists are iterated
                                    // without a null check, so a student with any of them null
                                    // throws and fails the whole login.
                                    foreach (StudentAttendanceMarkingItem st_item_t in st_item.StudentAttendances)
                                    {
                                        StudentAttendance studentAttendance = new StudentAttendance();
                                        // The attendance item supplies only Date, ForeNoon and
                                        // AfterNoon. The two IDs come from the parent student
                                        // item.
                                        studentAttendance.AcademicYearID = st_item.AcademicYearID;
                                        studentAttendance.AfterNoon = st_item_t.AfterNoon;
                                        studentAttendance.Date = st_item_t.Date;
                                        studentAttendance.ForeNoon = st_item_t.ForeNoon;
                                        studentAttendance.StudentID = st_item.StudentID;
                                        await App.Database.SaveStudentAttendanceAsync(studentAttendance);
                                    }
                                    // Holiday rows are tagged per student. If two students both
                                    // list the same HolidayID, it is saved twice, once under each
                                    // StudentID.
                                    foreach (StudentHolidayItem st_item_t in st_item.studentHolidays)
                                    {
                                        StudentHoliday studentHoliday = new StudentHoliday();
                                        studentHoliday.AcademicYearID = st_item.AcademicYearID;
                                        studentHoliday.FromDate = st_item_t.FromDate;
                                        studentHoliday.HolidayID = st_item_t.HolidayID;
                                        studentHoliday.HolidayName = st_item_t.HolidayName;
                                        studentHoliday.StudentID = st_item.StudentID;
                                        await App.Database.SaveStudentHolidayAsync(studentHoliday);
                                    }
                                    foreach (StudentSubjectItem st_item_t in st_item.studentSubjects)
                                    {
                                        StudentSubjects studentSubject = new StudentSubjects();
                                        studentSubject.AcademicYearID = st_item.AcademicYearID;
                                        studentSubject.IsHeadSubject = st_item_t.IsHeadSubject;
                                        studentSubject.IsOptionalSubject = st_item_t.IsOptionalSubject;
                                        studentSubject.SubjectCode = st_item_t.SubjectCode;
                                        studentSubject.SubjectID = st_item_t.SubjectID;
                                        studentSubject.SubjectName = st_item_t.SubjectName;
                                        // OrderLevel is copied as given, and the subjects are not
                                        // sorted here.
                                        studentSubject.OrderLevel = st_item_t.OrderLevel;
                                        studentSubject.StudentID = st_item.StudentID;
                                        await App.Database.SaveStudentSubjectAsync(studentSubject);
                                    }

                                    // The timetable is optional. Each period row copies the shared
                                    // Days value from the parent timetable.
                                    if (st_item.studentTimetable != null)
                                    {
                                        // A student with no timetable, or with a null or empty
                                        // period list, gets no timetable rows, and the loop moves
                                        // on to the next student.
                                        if (st_item.studentTimetable.TimeTableDetailsBySyllabus != null)
                                        {
                                            if (st_item.studentTimetable.TimeTableDetailsBySyllabus.Count > 0)
                                            {
                                                foreach (StudentTimeTableBySyllabus st_item_t in st_item.studentTimetable.TimeTableDetailsBySyllabus)
                                                {
                                                    StudentTimeTableDetails studenttimetable = new StudentTimeTableDetails();
                                                    studenttimetable.AcademicYearID = st_item.AcademicYearID;
                                                    studenttimetable.Days = st_item.studentTimetable.Days;
                                                    studenttimetable.DayType = st_item_t.DayType;
                                                    studenttimetable.Period = st_item_t.Period;
                                                    studenttimetable.SubjStaffId = st_item_t.SubjStaffId;
                                                    studenttimetable.StaffName = st_item_t.StaffName;
                                                    studenttimetable.Subject = st_item_t.Subject;
                                                    studenttimetable.TimeTableID = st_item_t.TimeTableID;
                                                    studenttimetable.StudentID = st_item.StudentID;
                                                    // One row is saved per period entry. A timetable
                                                    // with 8 periods gives 8 rows for this student, all
                                                    // with the same Days value.
                                                    await App.Database.SaveStudentTimeTableDetailsAsync(studenttimetable);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The last year flagged IsCurrent wins if the server marks more
                                // than one.
                                string CurrentAcademicYearID = null;
                                // Every academic year is saved, current or not, in server order.
                                // The loop also tracks which one is flagged current.
                                foreach (AcademicYearItem academicyear_item in webApiLogin.results.academicYears)
                                {
                                    AcademicYearDetails academicyear = new AcademicYearDetails();
                                    academicyear.AcademicYearID = academicyear_item.AcademicYearID;
                                    academicyear.AcademicYearName = academicyear_item.AcademicYearName;
                                    academicyear.EndDate = academicyear_item.EndDate;
                                    academicyear.IsCurrent = academicyear_item.IsCurrent;
                                    academicyear.IsDeleted = academicyear_item.IsDeleted;
                                    academicyear.StartDate = academicyear_item.StartDate;
                                    await App.Database.SaveAcademicYearDetailsAsync(academicyear);

                                    // For example, with years A, B and C where only B is flagged
                                    // current, CurrentAcademicYearID ends as B's ID.
                                    if (academicyear_item.IsCurrent)
                                    {
                                        CurrentAcademicYearID = academicyear_item.AcademicYearID;
                                    }
                                }

                                // If no year is flagged current, this falls back to the last year
                                // in server order. An empty academicYears list makes LastOrDefault
                                // return null and throws.
                                if (CurrentAcademicYearID == null || CurrentAcademicYearID == "")
                                {
                                    // For example, with years A then B and neither flagged
                                    // current, the ID of B is used.
                                    CurrentAcademicYearID = webApiLogin.results.academicYears.LastOrDefault().AcademicYearID;
                                }

                                // The first student becomes the active selection that later
                                // fetches use by default.
                                SessionHelpers.CurrentStudentsID = webApiLogin.results.studentDetails.FirstOrDefault().StudentID;
                                // The session year comes from the academic-year list, not from the
                                // first student's own AcademicYearID, so the two can differ.
                                SessionHelpers.CurrentAcademicYearID = CurrentAcademicYearID;
                                // studentDetails was already indexed at [0] above, so it is
                                // non-empty here and each FirstOrDefault returns that same first
                                // student.
                                SessionHelpers.CurrentStudentClassID = webApiLogin.results.studentDetails.FirstOrDefault().ClassID;
                                SessionHelpers.CurrentStudentDivisionID = webApiLogin.results.studentDetails.FirstOrDefault().DivisionID;

                                // Events are inserted without clearing any old rows first, and the
                                // delete list above does not include events.
                                foreach (EventsItem events_item in webApiLogin.results.events)
                                {
                                    // Events carry no StudentID or AcademicYearID, so they are
                                    // stored as a flat list that is not tied to any student.
                                    Events events = new Events();
                                    events.EventID = events_item.EventID;                                    
                                    events.EventName = events_item.EventName;
                                    events.Fromdate = events_item.Fromdate;
                                    events.Title = events_item.Title;
                                    events.Todate = events_item.Todate;
                                    await App.Database.SaveEventsAsync(events);
                                }

                                // This is the one place isSuccess becomes true. It is reached only
                                // after every delete, save and session assignment has finished.
                                isSuccess = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {                
            }
            return isSuccess;
        }
        /// <summary>
        /// Returns the report bytes from the server, or null when there are no results or the call
        /// fails.
        /// </summary>
        public static async Task<byte[]> GenerateExamCrystalReport(string AcademicYearID, string ClassID, string DivisionID, string StudentID, string TermID, string ExamCategoryID, string ExamID, int ReportID)
        {
            try
            {
                // The int ReportID goes along with seven string IDs. Nothing is cached locally, so
                // each call makes a fresh fetch.
                WebApiExamCrystalReport result = await WebApi.FetchExamCrystalReport(AcademicYearID, ClassID, DivisionID, StudentID, TermID, ExamCategoryID, ExamID, ReportID);
                // A null response object throws here and ends in the catch, which gives the same
                // null result as a missing results field.
                if (result.results != null)
                {
                    // An empty byte array counts as present and is returned, unlike the list
                    // methods in this class, which treat an empty result as failure.
                    return result.results;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Refreshes fee payments for one student and year only. Other students' rows are kept, and
        /// rows are stored with the requested IDs rather than any IDs in the response.
        /// </summary>
        public static async Task<bool> FeeCollection(string AcademicYearID, string StudentID)
        {
            try
            {
                // The same two IDs passed to the fetch are used below for both the delete and the
                // stored rows.
                WebApiFeeCollection result = await WebApi.FeeCollectionFetch(AcademicYearID, StudentID);
                if (result.results != null && result.results.Count > 0)
                {
                    // The delete is scoped to this pair of year and student. A refresh for student
                    // S in year Y leaves S's rows for other years untouched.
                    await App.Database.DeleteStudentFeeCollectionByIDAsync(AcademicYearID, StudentID);
                    foreach (FeeCollectionItem r in result.results)
                    {
                        // IsCard, IsCash and IsDDCheque are copied as separate flags. Nothing here
                        // checks how many of them are set.
                        StudentFeeCollection s = new StudentFeeCollection();                        
                        s.AcademicYearID = AcademicYearID;
                        s.AdmissionNo = r.AdmissionNo;
                        s.ClassName = r.ClassName;
                        s.FeesID = r.FeesID;
                        s.FeesName = r.FeesName;
                        s.FirstName = r.FirstName;
                        s.IsCard = r.IsCard;
                        s.IsCash = r.IsCash;
                        s.IsDDCheque = r.IsDDCheque;
                        s.PaidAmount = r.PaidAmount;
                        s.PaidDate = r.PaidDate;
                        s.RecieptNumber = r.RecieptNumber;
                        s.StudentID = StudentID;
                        await App.Database.SaveStudentFeeCollectionAsync(s);
                    }
                    // Returned after every fee row is saved. The count of rows is not reported.
                    return true;
                }                
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Same scheme as FeeCollection: a non-empty response replaces only this student's rows for
        /// the year.
        /// </summary>
        public static async Task<bool> FeeStructure(string AcademicYearID, string StudentID, string ClassID, string DivisionID)
        {
            try
            {
                // ClassID and DivisionID are only sent to the fetch. The delete and the stored
                // rows use AcademicYearID and StudentID alone.
                WebApiFeeStructure result = await WebApi.FeeStructureFetch(AcademicYearID, StudentID, ClassID, DivisionID);
                if (result.results != null && result.results.Count > 0)
                {
                    await App.Database.DeleteStudentFeeStructureByIDAsync(AcademicYearID, StudentID);
                    foreach (FeeStructureItem r in result.results)
                    {
                        StudentFeeStructure s = new StudentFeeStructure();
                        s.AcademicYearID = AcademicYearID;
                        s.Amount = r.Amount;
                        s.FeesName = r.FeesName;
                        // Month and Month1 are copied side by side without conversion.
                        s.Month = r.Month;
                        s.Month1 = r.Month1;
                        s.StudentID = StudentID;
                        await App.Database.SaveStudentFeeStructureAsync(s);
                    }
                    // Like FeeCollection, an empty response returns false and keeps the previous
                    // fee structure rows.
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Replaces all cached news with the items for this role type. An empty response keeps the
        /// old news.
        /// </summary>
        public static async Task<bool> NewsDetails(int roletypeid)
        {
            try
            {
                // roletypeid is sent as given. No stored row records which role the news was
                // fetched for, so after a refresh the table holds only this response's items.
                WebApiNews result = await WebApi.NewsFetch(roletypeid);
                if (result.results != null && result.results.Count > 0)
                {
                    // The whole news table is cleared, not just one role's rows, so switching
                    // roletypeid between calls replaces everything.
                    await App.Database.DeleteNewsDetailsAllAsync();
                    foreach (NewsItem r in result.results)
                    {
                        NewsDetails s = new NewsDetails();
                        s.CreatedOn = r.CreatedOn;
                        s.ExpireOn = r.ExpireOn;
                        s.Heading = r.Heading;
                        s.Isdeleted = r.Isdeleted;
                        s.IsParent = r.IsParent;
                        // IsSeen is taken from the server on every refresh. Nothing in this method
                        // keeps a locally set value.
                        s.IsSeen = r.IsSeen;
                        s.IsStaff = r.IsStaff;
                        s.IsStudent = r.IsStudent;
                        s.News = r.News;
                        s.Priority = r.Priority;
                        s.Subheading = r.Subheading;
                        s.UserID = r.UserID;
                        await App.Database.SaveNewsDetailsAsync(s);
                    }
                    // True only after every news item is saved.
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Replaces the circulars for this year and class. Stored rows are tagged with the
        /// requested IDs.
        /// </summary>
        public static async Task<bool> StudentCircular(string AcademicYearID, string ClassID)
        {
            try
            {
                // The fetch takes a year and a class but no student, so circulars are stored per
                // class rather than per student.
                WebApiStudentCircular result = await WebApi.StudentCircularFetch(AcademicYearID, ClassID);
                if (result.results != null && result.results.Count > 0)
                {
                    // Only this year-and-class pair is cleared. Circulars cached for other classes
                    // or years remain.
                    await App.Database.DeleteStudentCircularByIDAsync(AcademicYearID, ClassID);
                    foreach (StudentCircularItem r in result.results)
                    {
                        StudentCircular s = new StudentCircular();
                        s.ModifiedBy = r.ModifiedBy;
                        s.CircularMasterID = r.CircularMasterID;
                        s.ModifiedOn = r.ModifiedOn;
                        s.Circular = r.Circular;
                        s.Link = r.Link;
                        s.Title = r.Title;
                        // These two IDs come from the parameters, while SchoolID and the other
                        // fields come from each response item.
                        s.AcademicYearID = AcademicYearID;
                        s.ClassID = ClassID;
                        s.IsDeleted = r.IsDeleted;
                        s.SchoolID = r.SchoolID;
                        s.CreatedBy = r.CreatedBy;
                        s.CreatedOn = r.CreatedOn;
                        await App.Database.SaveStudentCircularAsync(s);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Fetch errors return false. Saving merges into the chat tables without deleting anything
        /// first.
        /// </summary>
        public static async Task<bool> StaffParentChats(string AcademicYearID, string StudentID, string ClassID, string DivisionID)
        {
            try
            {
                // Any exception from the fetch or from the merge lands in the catch below. This
                // wrapper is the layer that turns the merge's exceptions into false.
                WebApiStaffParentChat result = await WebApi.StaffParentChatFetch(AcademicYearID, StudentID, ClassID, DivisionID);
                // The merge result is returned directly: false when the response has no results,
                // true once every item has been processed.
                return await SaveStaffParentChats(result);
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Merges chats incrementally. Masters are matched by MessegeID and details by
        /// MessegeDetailsID, so running this again with the same data adds no duplicates.
        /// </summary>
        public static async Task<bool> SaveStaffParentChats(WebApiStaffParentChat chat = null)
        {
            // chat defaults to null. A null or empty response returns false without reading or
            // writing the database.
            if (chat != null && chat.results != null && chat.results.Count > 0)
            {
                foreach (StaffParentChatItem r in chat.results)
                {
                    // 0 is a placeholder. Both branches below assign master_id before any detail
                    // row uses it.
                    long master_id = 0;
                    // An existing master keeps its stored LastMessage fields; they are not
                    // refreshed from this response.
                    StaffParentChatMaster master = await App.Database.GetStaffParentChatMasterByMessageIdAsync(r.MessegeID);
                    // Masters are looked up by the server's MessegeID, so each conversation gets
                    // one local master row however many times it is fetched.
                    if (master == null)
                    {
                        StaffParentChatMaster newMaster = new StaffParentChatMaster();
                        newMaster.AcademicYearID = r.AcademicYearID;
                        newMaster.ClassID = r.ClassID;
                        newMaster.DivisionID = r.DivisionID;
                        newMaster.LastMessage = r.Message;
                        newMaster.LastMessageDate = r.Date;
                        newMaster.LastMessageIsRead = r.IsRead;
                        newMaster.MessegeID = r.MessegeID;
                        newMaster.StaffID = r.StaffID;
                        newMaster.StaffName = r.StaffName;
                        newMaster.StudentID = r.StudentID;
                        newMaster.StudentName = r.StudentName;
                        newMaster.StaffImageID = r.StaffImageID;
                        // The insert sets the new master's Id, the key of the detail rows that
                        // follow.
                        await App.Database.SaveStaffParentChatMasterAsync(newMaster);
                        master_id = newMaster.Id;
                    }
                    else
                    {
                        // On a later run the same MessegeID finds the stored master and reuses its
                        // Id, so new details attach to the existing conversation.
                        master_id = master.Id;
                    }
                    // Each detail is checked on its own. For example, if a response lists details
                    // 101, 102 and 103 and the first two are already stored, only 103 is inserted.
                    foreach (StaffParentChatDetailItem r1 in r.StaffParentChatDetails)
                    {
                        // The lookup is by MessegeDetailsID alone, not within this master.
                        StaffParentChatDetails checkdetails = await App.Database.GetStaffParentChatDetailsByMessageDetailsIdAsync(r1.MessegeDetailsID);
                        if (checkdetails == null)
                        {
                            StaffParentChatDetails s = new StaffParentChatDetails();
                            s.Message = r1.Message;
                            s.MessageDate = r1.Date;
                            s.IsRead = r1.IsRead;
                            s.MessegeID = r1.MessegeID;
                            s.Sender = r1.Sender;
                            s.MessegeDetailsID = r1.MessegeDetailsID;
                            // Each detail row keeps both the server's MessegeID and the local
                            // master Id. The local Id is what links it to the master row.
                            s.StaffParentChatMasterId = master_id;
                            // A message counts as sent by this side when its Sender equals the
                            // chat's StudentID.
                            s.IsSender = r1.Sender == r.StudentID ? true : false;
                            await App.Database.SaveStaffParentChatDetailsAsync(s);                            
                        }
                    }
                }
                // True even when every detail was already stored and nothing new was inserted.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces the online classes for this student only.
        /// </summary>
        public static async Task<bool> OnlineClassDetails(string StudentID)
        {
            try
            {
                // Only StudentID is sent, with no year or class filter.
                WebApiOnlineClass result = await WebApi.OnlineClassFetch(StudentID);
                if (result.results != null && result.results.Count > 0)
                {
                    // Clears every cached online class for this student, whatever the year or
                    // class, before the new rows go in.
                    await App.Database.DeleteOnlineClassAllByStudentIDAsync(StudentID);
                    foreach (OnlineClassItem r in result.results)
                    {
                        OnlineClass s = new OnlineClass();
                        s.RoomName = r.RoomName;
                        s.SessionDate = r.SessionDate;
                        s.SubjectName = r.SubjectName;
                        s.SessionTime = r.SessionTime;
                        s.StaffName = r.StaffName;
                        s.StatusID = r.StatusID;
                        s.OnlineClassID = r.OnlineClassID;
                        s.RoomID = r.RoomID;
                        // AttendeePwd is stored in the local row exactly as the server returned
                        // it.
                        s.AttendeePwd = r.AttendeePwd;
                        s.DivisionID = r.DivisionID;
                        s.ClassID = r.ClassID;
                        // StudentID comes from the parameter, while ClassID and DivisionID come
                        // from each response item.
                        s.StudentID = StudentID;
                        await App.Database.SaveOnlineClassAsync(s);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// The old rows are deleted by the requested IDs, but the new rows are stored with the IDs
        /// from the response. If the two differ, rows can build up across refreshes.
        /// </summary>
        public static async Task<bool> GoogleMeetings(string AcademicYearID, string StudentID, string ClassID, string DivisionID)
        {
            try
            {
                WebApiGoogleMeet result = await WebApi.GoogleMeetingsFetch(AcademicYearID, StudentID, ClassID, DivisionID);
                if (result.results != null && result.results.Count > 0)
                {
                    // The delete uses the requested year and student. ClassID and DivisionID are
                    // only sent to the fetch.
                    await App.Database.DeleteStudentGoogleMeetingsByIDAsync(AcademicYearID, StudentID);
                    foreach (GoogleMeetItem r in result.results)
                    {
                        GoogleMeetings s = new GoogleMeetings();
                        // For example, a request for (Y1, S1) whose items carry Y2 stores them
                        // under Y2. The next refresh for (Y1, S1) deletes by Y1 and leaves those
                        // rows.
                        s.StudentID = r.StudentID;
                        s.AcademicYearID = r.AcademicYearID;
                        s.CalendarID = r.CalendarID;
                        s.ClassID = r.ClassID;
                        s.Description = r.Description;
                        s.DivisionID = r.DivisionID;
                        s.EndTime = r.EndTime;
                        s.EventLink = r.EventLink;
                        s.Location = r.Location;
                        s.MeetingCode = r.MeetingCode;
                        s.MeetingLink = r.MeetingLink;                        
                        s.StaffName = r.StaffName;
                        s.StartTime = r.StartTime;
                        s.StatusID = r.StatusID;
                        s.Summary = r.Summary;
                        s.Subject = r.Subject;
                        await App.Database.SaveStudentGoogleMeetingsAsync(s);
                    }
                    // Reached after every meeting item is saved.
                    return true;
                }
            }
            catch (Exception)
            {
            }
            // Reached when results is null or empty, or after the catch has swallowed an
            // exception.
            return false;
        }
    }
}
