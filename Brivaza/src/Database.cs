/*
 * Wraps one sqlite-net async connection as the app's local store for school, login, student,
 * timetable, fee, academic year, news, event, circular, chat, notification, online class and
 * meeting records. The constructor opens the file and then creates the nineteen tables
 * synchronously, so accessors can rely on their tables existing until DropDatabase removes them.
 * Most tables get thin wrappers that hand the library's Task straight back to the caller: list
 * all, filter by student, academic year, class or message keys, insert, update or delete by
 * primary key, and clear. The ByID helpers first run a filtered query and then delete the matched
 * rows one at a time.
 */
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
namespace Brivaza
{
    /// <summary>
    /// Every method goes through the single connection set at construction, so no method opens or
    /// closes a connection of its own, and callers holding one instance share that connection.
    /// </summary>
    public class Database
    {
        /// <summary>
        /// Set only in the constructor. All reads, writes and schema changes for the whole class
        /// pass through this one async connection.
        /// </summary>
        readonly SQLiteAsyncConnection _database;
        public Database(string dbPath)
        {
            // The second argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime
            // properties are stored as tick counts rather than text. Switching it for a file that
            // already holds rows changes how the stored dates are read back.
            _database = new SQLiteAsyncConnection(dbPath, true);
            // Running this in the constructor means the tables exist before any accessor is
            // called. It also means constructing the object blocks the calling thread until every
            // table creation has finished.
            CreateDatabase();
        }
        /// <summary>
        /// CreateTableAsync creates a table that is missing. For a table that already exists, it
        /// adds any columns the model has but the table lacks. Calling this again is therefore
        /// repeatable, and it is how the tables come back after DropDatabase.
        /// </summary>
        public void CreateDatabase()
        {
            // Each Wait blocks until that table is done, so creation runs strictly in the listed
            // order. An exception, which Wait wraps in an AggregateException, ends the sequence at
            // that table and the later tables are not attempted. The empty catch discards it, so
            // the constructor returns normally either way.
            try
            {
                _database.CreateTableAsync<School>().Wait();
                _database.CreateTableAsync<LoginUser>().Wait();
                _database.CreateTableAsync<Students>().Wait();
                _database.CreateTableAsync<StudentAttendance>().Wait();
                _database.CreateTableAsync<StudentHoliday>().Wait();
                _database.CreateTableAsync<StudentSubjects>().Wait();
                _database.CreateTableAsync<StudentTimeTableMaster>().Wait();
                _database.CreateTableAsync<StudentTimeTableDetails>().Wait();
                _database.CreateTableAsync<StudentFeeStructure>().Wait();
                _database.CreateTableAsync<StudentFeeCollection>().Wait();
                _database.CreateTableAsync<AcademicYearDetails>().Wait();
                _database.CreateTableAsync<NewsDetails>().Wait();
                _database.CreateTableAsync<Events>().Wait();
                _database.CreateTableAsync<StudentCircular>().Wait();
                _database.CreateTableAsync<StaffParentChatMaster>().Wait();
                _database.CreateTableAsync<StaffParentChatDetails>().Wait();
                _database.CreateTableAsync<PushNotificationMessages>().Wait();
                _database.CreateTableAsync<OnlineClass>().Wait();
                _database.CreateTableAsync<GoogleMeetings>().Wait();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Drops the same nineteen tables in the same order, which removes their rows along with
        /// them. There is no catch here, so the first failure propagates as an AggregateException
        /// and the tables after it stay in place. Once a table is dropped, its accessors fail until
        /// CreateDatabase runs again.
        /// </summary>
        public void DropDatabase()
        {
            _database.DropTableAsync<School>().Wait();
            _database.DropTableAsync<LoginUser>().Wait();
            _database.DropTableAsync<Students>().Wait();
            _database.DropTableAsync<StudentAttendance>().Wait();
            _database.DropTableAsync<StudentHoliday>().Wait();
            _database.DropTableAsync<StudentSubjects>().Wait();
            _database.DropTableAsync<StudentTimeTableMaster>().Wait();
            _database.DropTableAsync<StudentTimeTableDetails>().Wait();
            _database.DropTableAsync<StudentFeeStructure>().Wait();
            _database.DropTableAsync<StudentFeeCollection>().Wait();
            _database.DropTableAsync<AcademicYearDetails>().Wait();
            _database.DropTableAsync<NewsDetails>().Wait();
            _database.DropTableAsync<Events>().Wait();
            _database.DropTableAsync<StudentCircular>().Wait();
            _database.DropTableAsync<StaffParentChatMaster>().Wait();
            _database.DropTableAsync<StaffParentChatDetails>().Wait();
            _database.DropTableAsync<PushNotificationMessages>().Wait();
            _database.DropTableAsync<OnlineClass>().Wait();
            _database.DropTableAsync<GoogleMeetings>().Wait();
        }
        /// <summary>
        /// Returns true only when every drop completes. A failure part-way returns false, and the
        /// tables dropped before it are already gone. The database file stays on disk and the
        /// connection stays open.
        /// </summary>
        public bool DeleteDatabase(string dbPath)
        {
            try
            {
                DropDatabase();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        #region School Methods
        /// <summary>
        /// Loads every School row into memory. An empty table yields an empty list.
        /// </summary>
        public Task<List<School>> GetSchoolAllAsync()
        {
            return _database.Table<School>().ToListAsync();
        }

        /// <summary>
        /// InsertAsync always adds a new row and resolves to the number of rows added; it never
        /// replaces an existing row. Where the model declares a primary key, inserting an existing
        /// key raises a constraint error, so use UpdateSchoolAsync for rows already stored.
        /// </summary>
        public Task<int> SaveSchoolAsync(School school)
        {
            return _database.InsertAsync(school);
        }

        /// <summary>
        /// DeleteAsync and UpdateAsync locate the row by the object's primary key value, not by its
        /// other fields. They resolve to the number of rows affected, which is 0 when no row has
        /// that key.
        /// </summary>
        public Task<int> DeleteSchoolAsync(School school)
        {
            return _database.DeleteAsync(school);
        }

        public Task<int> UpdateSchoolAsync(School school)
        {
            return _database.UpdateAsync(school);
        }

        /// <summary>
        /// Empties the table but keeps its definition, unlike DropDatabase. The task resolves to
        /// the number of rows removed.
        /// </summary>
        public Task<int> DeleteSchoolAllAsync()
        {
            return _database.DeleteAllAsync<School>();
        }
        #endregion

        #region LoginUser Methods
        /// <summary>
        /// Follows the same pattern as the School wrappers: the whole LoginUser table is read with
        /// no filter.
        /// </summary>
        public Task<List<LoginUser>> GetLoginUserAllAsync()
        {
            return _database.Table<LoginUser>().ToListAsync();
        }

        public Task<int> SaveLoginUserAsync(LoginUser loginUser)
        {
            return _database.InsertAsync(loginUser);
        }

        public Task<int> DeleteLoginUserAsync(LoginUser loginUser)
        {
            return _database.DeleteAsync(loginUser);
        }

        public Task<int> UpdateLoginUserAsync(LoginUser loginUser)
        {
            return _database.UpdateAsync(loginUser);
        }

        /// <summary>
        /// Clears the stored login rows and leaves every other table untouched.
        /// </summary>
        public Task<int> DeleteLoginUserAllAsync()
        {
            return _database.DeleteAllAsync<LoginUser>();
        }
        #endregion

        #region Students Methods
        public Task<List<Students>> GetStudentsAllAsync()
        {
            return _database.Table<Students>().ToListAsync();
        }
        /// <summary>
        /// Filters on the string StudentID column and returns the first match, or null when none
        /// matches. If several rows share the ID, which one comes first is not fixed, because the
        /// query has no ordering.
        /// </summary>
        public Task<Students> GetStudentByIdAsync(string StudentID)
        {
            return _database.Table<Students>().Where(t => t.StudentID == StudentID).FirstOrDefaultAsync();
        }
        public Task<int> SaveStudentsAsync(Students students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentsAsync(Students students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentsAsync(Students students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentsAllAsync()
        {
            return _database.DeleteAllAsync<Students>();
        }

        #endregion

        #region StudentAttendance
        /// <summary>
        /// Filters only on StudentID, so attendance for every academic year comes back together. An
        /// unknown ID gives an empty list rather than null.
        /// </summary>
        public Task<List<StudentAttendance>> GetStudentAttendanceAllByIdAsync(string STDID)
        {
            return _database.Table<StudentAttendance>().Where(t => t.StudentID == STDID).ToListAsync();
        }

        public Task<int> SaveStudentAttendanceAsync(StudentAttendance students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentAttendanceAsync(StudentAttendance students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentAttendanceAsync(StudentAttendance students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentAttendanceAllAsync()
        {
            return _database.DeleteAllAsync<StudentAttendance>();
        }
        #endregion

        #region StudentHoliday Methods
        /// <summary>
        /// Filters on StudentID alone, just like attendance. The holidays returned are therefore
        /// not narrowed to one academic year.
        /// </summary>
        public Task<List<StudentHoliday>> GetStudentHolidayAllByIdAsync(string STDID)
        {
            return _database.Table<StudentHoliday>().Where(t => t.StudentID == STDID).ToListAsync();
        }

        public Task<int> SaveStudentHolidayAsync(StudentHoliday students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentHolidayAsync(StudentHoliday students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentHolidayAsync(StudentHoliday students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentHolidayAllAsync()
        {
            return _database.DeleteAllAsync<StudentHoliday>();
        }

        #endregion

        #region StudentSubject Methods
        /// <summary>
        /// Both the academic year and the student must match. The arguments come year first, then
        /// student, the same order the other two-key getters use.
        /// </summary>
        public Task<List<StudentSubjects>> GetStudentSubjectAllByIdAsync(string ACID, string STDID)
        {
            return _database.Table<StudentSubjects>().Where(t => t.StudentID == STDID && t.AcademicYearID == ACID).ToListAsync();
        }

        public Task<int> SaveStudentSubjectAsync(StudentSubjects students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentSubjectAsync(StudentSubjects students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentSubjectAsync(StudentSubjects students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentSubjectAllAsync()
        {
            return _database.DeleteAllAsync<StudentSubjects>();
        }

        #endregion

        #region StudentTimeTableMaster
        /// <summary>
        /// Uses the same year-and-student filter as the subject getter. A row missing either value
        /// never matches a non-null argument.
        /// </summary>
        public Task<List<StudentTimeTableMaster>> GetStudentTimeTableMasterAllByIdAsync(string ACID, string STDID)
        {
            return _database.Table<StudentTimeTableMaster>().Where(t => t.StudentID == STDID && t.AcademicYearID == ACID).ToListAsync();
        }

        public Task<int> SaveStudentTimeTableMasterAsync(StudentTimeTableMaster students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentTimeTableMasterAsync(StudentTimeTableMaster students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentTimeTableMasterAsync(StudentTimeTableMaster students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentTimeTableMasterAllAsync()
        {
            return _database.DeleteAllAsync<StudentTimeTableMaster>();
        }
        #endregion

        #region StudentTimeTableDetails
        /// <summary>
        /// Detail rows are selected by year and student directly, not through a master row's key.
        /// </summary>
        public Task<List<StudentTimeTableDetails>> GetStudentTimeTableDetailsAllByIdAsync(string ACID, string STDID)
        {
            return _database.Table<StudentTimeTableDetails>().Where(t => t.StudentID == STDID && t.AcademicYearID == ACID).ToListAsync();
        }

        public Task<int> SaveStudentTimeTableDetailsAsync(StudentTimeTableDetails students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentTimeTableDetailsAsync(StudentTimeTableDetails students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentTimeTableDetailsAsync(StudentTimeTableDetails students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentTimeTableDetailsAllAsync()
        {
            return _database.DeleteAllAsync<StudentTimeTableDetails>();
        }
        #endregion

        #region StudentFeeCollection
        /// <summary>
        /// Applies the same two-key filter. DeleteStudentFeeCollectionByIDAsync reuses this getter,
        /// so the rows it deletes are exactly the rows returned here.
        /// </summary>
        public Task<List<StudentFeeCollection>> GetStudentFeeCollectionAllByIdAsync(string ACID, string STDID)
        {
            return _database.Table<StudentFeeCollection>().Where(t => t.AcademicYearID == ACID && t.StudentID == STDID).ToListAsync();
        }

        public Task<int> SaveStudentFeeCollectionAsync(StudentFeeCollection students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentFeeCollectionAsync(StudentFeeCollection students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentFeeCollectionAsync(StudentFeeCollection students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentFeeCollectionAllAsync()
        {
            return _database.DeleteAllAsync<StudentFeeCollection>();
        }

        /// <summary>
        /// Deletes one student's fee collection rows for one year by fetching them and then issuing
        /// one delete per Id. It returns a flag, not a count: with three matches it runs three
        /// deletes and returns 1, and with none it returns 0. The deletes are separate statements,
        /// so an exception mid-loop leaves the earlier rows deleted and propagates to the caller.
        /// </summary>
        public async Task<int> DeleteStudentFeeCollectionByIDAsync(string ACID, string STDID)
        {
            List<StudentFeeCollection> studentFees = await GetStudentFeeCollectionAllByIdAsync(ACID, STDID);
            if (studentFees != null && studentFees.Count > 0)
            {
                List<int> ids = studentFees.Select(t => t.Id).ToList();
                foreach (int i in ids)
                {
                    // The generic DeleteAsync<T>(key) removes the row whose primary key equals the
                    // passed Id, with no need for the full object.
                    await _database.DeleteAsync<StudentFeeCollection>(i);
                }
                return 1;
            }
            else
            {
                return 0;
            }

        }
        #endregion

        #region StudentFeeStructure
        /// <summary>
        /// Uses the same year-and-student filter as fee collection, and
        /// DeleteStudentFeeStructureByIDAsync depends on it.
        /// </summary>
        public Task<List<StudentFeeStructure>> GetStudentFeeStructureAllByIdAsync(string ACID, string STDID)
        {
            return _database.Table<StudentFeeStructure>().Where(t => t.AcademicYearID == ACID && t.StudentID == STDID).ToListAsync();
        }

        public Task<int> SaveStudentFeeStructureAsync(StudentFeeStructure students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentFeeStructureAsync(StudentFeeStructure students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentFeeStructureAsync(StudentFeeStructure students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentFeeStructureAllAsync()
        {
            return _database.DeleteAllAsync<StudentFeeStructure>();
        }

        /// <summary>
        /// Uses the same fetch-then-delete pattern and 1/0 result as
        /// DeleteStudentFeeCollectionByIDAsync, here applied to fee structure rows.
        /// </summary>
        public async Task<int> DeleteStudentFeeStructureByIDAsync(string ACID, string STDID)
        {
            List<StudentFeeStructure> studentFees = await GetStudentFeeStructureAllByIdAsync(ACID, STDID);
            if (studentFees != null && studentFees.Count > 0)
            {
                List<int> ids = studentFees.Select(t => t.Id).ToList();
                foreach (int i in ids)
                {
                    await _database.DeleteAsync<StudentFeeStructure>(i);
                }
                return 1;
            }
            else
            {
                return 0;
            }

        }
        #endregion

        #region AcademicYearDetails Methods
        public Task<List<AcademicYearDetails>> GetAcademicYearDetailsAllAsync()
        {
            return _database.Table<AcademicYearDetails>().ToListAsync();
        }

        /// <summary>
        /// Looks up by the string AcademicYearID column, not by Id, and returns null when no year
        /// has that value.
        /// </summary>
        public Task<AcademicYearDetails> GetAcademicYearByIdAsync(string AcademicYearID)
        {
            return _database.Table<AcademicYearDetails>().Where(t => t.AcademicYearID == AcademicYearID).FirstOrDefaultAsync();
        }

        public Task<int> SaveAcademicYearDetailsAsync(AcademicYearDetails year)
        {
            return _database.InsertAsync(year);
        }

        public Task<int> DeleteAcademicYearDetailsAsync(AcademicYearDetails year)
        {
            return _database.DeleteAsync(year);
        }

        public Task<int> UpdateAcademicYearDetailsAsync(AcademicYearDetails year)
        {
            return _database.UpdateAsync(year);
        }

        public Task<int> DeleteAcademicYearDetailsAllAsync()
        {
            return _database.DeleteAllAsync<AcademicYearDetails>();
        }

        #endregion

        #region NewsDetails
        /// <summary>
        /// Returns all stored news with no filter and in no guaranteed order.
        /// </summary>
        public Task<List<NewsDetails>> GetNewsDetailsAllAsync()
        {
            return _database.Table<NewsDetails>().ToListAsync();
        }
        /// <summary>
        /// Matches the Id column against a long argument and returns null when no row has that
        /// value.
        /// </summary>
        public Task<NewsDetails> GetNewsDetailsByIdAsync(long NewsDetailsID)
        {
            return _database.Table<NewsDetails>().Where(t => t.Id == NewsDetailsID).FirstOrDefaultAsync();
        }

        public Task<int> SaveNewsDetailsAsync(NewsDetails news)
        {
            return _database.InsertAsync(news);
        }

        public Task<int> DeleteNewsDetailsAsync(NewsDetails news)
        {
            return _database.DeleteAsync(news);
        }

        public Task<int> UpdateNewsDetailsAsync(NewsDetails news)
        {
            return _database.UpdateAsync(news);
        }

        public Task<int> DeleteNewsDetailsAllAsync()
        {
            return _database.DeleteAllAsync<NewsDetails>();
        }

        #endregion

        #region Events Methods
        /// <summary>
        /// Events have no key lookup here, so callers filter the full list themselves.
        /// </summary>
        public Task<List<Events>> GetEventsAllAsync()
        {
            return _database.Table<Events>().ToListAsync();
        }

        public Task<int> SaveEventsAsync(Events events)
        {
            return _database.InsertAsync(events);
        }

        public Task<int> DeleteEventsAsync(Events events)
        {
            return _database.DeleteAsync(events);
        }

        public Task<int> UpdateEventsAsync(Events events)
        {
            return _database.UpdateAsync(events);
        }

        public Task<int> DeleteEventsAllAsync()
        {
            return _database.DeleteAllAsync<Events>();
        }
        #endregion

        #region StudentCircular
        /// <summary>
        /// Circulars are keyed by class, not by student. A row matches when both its academic year
        /// and its ClassID equal the arguments.
        /// </summary>
        public Task<List<StudentCircular>> GetStudentCircularAllByIdAsync(string ACID, string CLSID)
        {
            return _database.Table<StudentCircular>().Where(t => t.AcademicYearID == ACID && t.ClassID == CLSID).ToListAsync();
        }

        public Task<int> SaveStudentCircularAsync(StudentCircular circular)
        {
            return _database.InsertAsync(circular);
        }

        public Task<int> DeleteStudentCircularAsync(StudentCircular studentCircular)
        {
            return _database.DeleteAsync(studentCircular);
        }

        public Task<int> UpdateStudentCircularAsync(StudentCircular students)
        {
            return _database.UpdateAsync(students);
        }

        public Task<int> DeleteStudentCircularAllAsync()
        {
            return _database.DeleteAllAsync<StudentCircular>();
        }

        /// <summary>
        /// Clears one class's circulars for one year using the fetch-then-delete pattern. It
        /// returns 1 when any existed and 0 otherwise.
        /// </summary>
        public async Task<int> DeleteStudentCircularByIDAsync(string ACID, string CLSID)
        {
            List<StudentCircular> circulars = await GetStudentCircularAllByIdAsync(ACID, CLSID);
            if (circulars != null && circulars.Count > 0)
            {
                List<int> ids = circulars.Select(t => t.Id).ToList();
                foreach (int i in ids)
                {
                    await _database.DeleteAsync<StudentCircular>(i);
                }
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region StaffParentChatMaster
        /// <summary>
        /// Chat master rows are only read and inserted in this class. With no update, delete or
        /// clear for them, they are removed only by DropDatabase.
        /// </summary>
        public Task<List<StaffParentChatMaster>> GetStaffParentChatMasterAllAsync()
        {
            return _database.Table<StaffParentChatMaster>().ToListAsync();
        }

        /// <summary>
        /// Looks up by Id. The next method instead uses MessegeID, a separate column, and returns
        /// its first match or null.
        /// </summary>
        public Task<StaffParentChatMaster> GetStaffParentChatMasterByIdAsync(long ID)
        {
            return _database.Table<StaffParentChatMaster>().Where(t => t.Id == ID).FirstOrDefaultAsync();
        }

        public Task<StaffParentChatMaster> GetStaffParentChatMasterByMessageIdAsync(long MessageID)
        {
            return _database.Table<StaffParentChatMaster>().Where(t => t.MessegeID == MessageID).FirstOrDefaultAsync();
        }

        public Task<int> SaveStaffParentChatMasterAsync(StaffParentChatMaster chats)
        {
            return _database.InsertAsync(chats);
        }
        #endregion

        #region StaffParentChatDetails
        /// <summary>
        /// Returns every chat detail row from every conversation, with no filter applied.
        /// </summary>
        public Task<List<StaffParentChatDetails>> GetStaffParentChatDetailsAllAsync()
        {
            return _database.Table<StaffParentChatDetails>().ToListAsync();
        }

        public Task<StaffParentChatDetails> GetStaffParentChatDetailsByIdAsync(long ID)
        {
            return _database.Table<StaffParentChatDetails>().Where(t => t.Id == ID).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns all detail rows sharing one MessegeID value, and an empty list when there are
        /// none.
        /// </summary>
        public Task<List<StaffParentChatDetails>> GetStaffParentChatDetailsByMessageIdAsync(long messageID)
        {
            return _database.Table<StaffParentChatDetails>().Where(t => t.MessegeID == messageID).ToListAsync();
        }

        public Task<int> SaveStaffParentChatDetailsAsync(StaffParentChatDetails chats)
        {
            return _database.InsertAsync(chats);
        }

        /// <summary>
        /// Finds one detail row by MessegeDetailsID, a column distinct from both Id and MessegeID.
        /// It returns null when no row has that value.
        /// </summary>
        public Task<StaffParentChatDetails> GetStaffParentChatDetailsByMessageDetailsIdAsync(long MessageDetailsID)
        {
            return _database.Table<StaffParentChatDetails>().Where(t => t.MessegeDetailsID == MessageDetailsID).FirstOrDefaultAsync();
        }
        #endregion

        #region PushNotification Methods
        /// <summary>
        /// Reads every stored notification message with no filter.
        /// </summary>
        public Task<List<PushNotificationMessages>> GetPushNotificationMessagesAllAsync()
        {
            return _database.Table<PushNotificationMessages>().ToListAsync();
        }

        public Task<int> SavePushNotificationMessagesAsync(PushNotificationMessages school)
        {
            return _database.InsertAsync(school);
        }

        public Task<int> DeletePushNotificationMessagesAsync(PushNotificationMessages school)
        {
            return _database.DeleteAsync(school);
        }

        public Task<int> UpdatePushNotificationMessagesAsync(PushNotificationMessages school)
        {
            return _database.UpdateAsync(school);
        }

        /// <summary>
        /// Empties the notification message table and leaves the other tables as they are.
        /// </summary>
        public Task<int> DeletePushNotificationMessagesAllAsync()
        {
            return _database.DeleteAllAsync<PushNotificationMessages>();
        }
        #endregion

        #region StudentOnlineClass
        public Task<List<OnlineClass>> GetOnlineClassAllAsync()
        {
            return _database.Table<OnlineClass>().ToListAsync();
        }
        /// <summary>
        /// Takes a long because OnlineClass.Id is a long here, and returns null when nothing
        /// matches.
        /// </summary>
        public Task<OnlineClass> GetOnlineClassByIdAsync(long ID)
        {
            return _database.Table<OnlineClass>().Where(t => t.Id == ID).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Filters on StudentID only, so a student's classes from every academic year are returned
        /// together.
        /// </summary>
        public Task<List<OnlineClass>> GetOnlineClassByStudentIdAsync(string StudentID)
        {
            return _database.Table<OnlineClass>().Where(t => t.StudentID == StudentID).ToListAsync();
        }

        public Task<int> SaveOnlineClassAsync(OnlineClass onlineClass)
        {
            return _database.InsertAsync(onlineClass);
        }

        public Task<int> DeleteOnlineClassAsync(OnlineClass onlineClass)
        {
            return _database.DeleteAsync(onlineClass);
        }

        public Task<int> UpdateOnlineClassAsync(OnlineClass onlineClass)
        {
            return _database.UpdateAsync(onlineClass);
        }

        public Task<int> DeleteOnlineClassAllAsync()
        {
            return _database.DeleteAllAsync<OnlineClass>();
        }

        /// <summary>
        /// Collects the Ids into a long list because OnlineClass.Id is long, unlike the int Ids in
        /// the other ByID deleters. Otherwise it follows the same fetch-then-delete pattern and the
        /// same 1/0 result.
        /// </summary>
        public async Task<int> DeleteOnlineClassAllByStudentIDAsync(string StudentID)
        {
            List<OnlineClass> onlineClasses = await GetOnlineClassByStudentIdAsync(StudentID);
            if (onlineClasses != null && onlineClasses.Count > 0)
            {
                List<long> ids = onlineClasses.Select(t => t.Id).ToList();
                foreach (long i in ids)
                {
                    await _database.DeleteAsync<OnlineClass>(i);
                }
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region StudentGoogleMeetings
        /// <summary>
        /// Both keys must match, so another year's or another student's meetings are not returned.
        /// </summary>
        public Task<List<GoogleMeetings>> GetStudentGoogleMeetingsByIdAsync(string ACID, string STDID)
        {
            // The arguments come year first and then student, while the filter tests StudentID
            // first. The order inside the expression does not change which rows match.
            return _database.Table<GoogleMeetings>().Where(t => t.StudentID == STDID && t.AcademicYearID == ACID).ToListAsync();
        }

        /// <summary>
        /// Inserts a new meeting row. Calling it twice with the same object gives two rows unless a
        /// primary key constraint rejects the second.
        /// </summary>
        public Task<int> SaveStudentGoogleMeetingsAsync(GoogleMeetings students)
        {
            return _database.InsertAsync(students);
        }

        public Task<int> DeleteStudentGoogleMeetingsAsync(GoogleMeetings students)
        {
            return _database.DeleteAsync(students);
        }

        public Task<int> UpdateStudentGoogleMeetingsAsync(GoogleMeetings students)
        {
            return _database.UpdateAsync(students);
        }

        /// <summary>
        /// Clears meetings for every student and year, not just one pair. Use
        /// DeleteStudentGoogleMeetingsByIDAsync to scope the removal.
        /// </summary>
        public Task<int> DeleteStudentGoogleMeetingsAllAsync()
        {
            return _database.DeleteAllAsync<GoogleMeetings>();
        }

        /// <summary>
        /// Removes one student's meetings for one year through the getter above, one DeleteAsync
        /// per Id. It returns 1 when any row matched and 0 when none did, not the number removed.
        /// </summary>
        public async Task<int> DeleteStudentGoogleMeetingsByIDAsync(string ACID, string STDID)
        {
            List<GoogleMeetings> meetings = await GetStudentGoogleMeetingsByIdAsync(ACID, STDID);
            if (meetings != null && meetings.Count > 0)
            {
                List<int> ids = meetings.Select(t => t.Id).ToList();
                foreach (int i in ids)
                {
                    await _database.DeleteAsync<GoogleMeetings>(i);
                }
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion
    }
}
