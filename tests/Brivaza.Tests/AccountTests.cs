/*
 * Drives the app through the simulated phone inherited from AppTest and checks the account
 * screens. Each test starts from StartSignedOut or SignIn, taps and types by control name, and
 * then reads the outcome from the current screen type, alert titles, the text from Show(), the
 * local database and SessionHelpers. The final two tests need users and years that the usual seed
 * lacks. They sign in against a second server built once, lazily, from the same seed.json.
 * SignInElsewhere points CGlobal.website_url_api at that server for a single login and then
 * restores it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Brivaza.Tests
{
    /// <summary>
    /// Jobs 1-9: finding the school, signing in, calling the school, forgot password, the home
    /// dashboard, switching student, profile, notifications, menu and logout.
    /// </summary>
    public class AccountTests : AppTest
    {
        [Fact]
        public void FindSchoolShowsItsNameOrSaysWhatIsWrong()
        {
            StartSignedOut();
            // Two spaces must count as empty and give the Required alert. The padded " demo " that
            // succeeds later shows the entry is trimmed before the lookup as well.
            Phone.Type("tbxFirm", "  ");
            Phone.Tap("btnVerify");
            Assert.Equal("Required", AlertTitle());
            Phone.Type("tbxFirm", "no-such-firm");
            Phone.Tap("btnVerify");
            Assert.Equal("Verify Url", AlertTitle());
            Phone.Type("tbxFirm", " demo ");
            Phone.Tap("btnVerify");
            Assert.IsType<MainPage>(Phone.Screen());
            Assert.Contains("lblSchoolName: GREEN VALLEY SCHOOL", Show());
        }

        [Fact]
        public void SignInStoresTheUsersDataAndOpensHome()
        {
            StartSignedOut();
            Phone.Type("tbxFirm", "demo");
            Phone.Tap("btnVerify");
            Phone.Tap("btnChangeSchool");
            Assert.IsType<FirmSelectPage>(Phone.Screen());
            // Verify is tapped again without typing, so the test relies on the firm box still
            // holding demo when FirmSelectPage comes back.
            Phone.Tap("btnVerify");
            Phone.Type("tbxUsername", "parent1");
            Phone.Tap("btnLogin");
            Assert.Equal("Required", AlertTitle());
            Phone.Type("tbxPassword", "wrong");
            Phone.Tap("btnLogin");
            Assert.Equal("Incorrect Credentials", AlertTitle());
            Phone.Type("tbxPassword", "pass123");
            Phone.Tap("btnLogin");
            Assert.IsType<DashboardPage>(Phone.Screen());

            var db = App.Database;
            // The counts below must match the seed.json data the school server loads. The year "2"
            // passed to the subject and timetable lookups is the year that sign-in picked, as the
            // last assertion confirms.
            Assert.Equal("P1", Assert.Single(db.GetLoginUserAllAsync().Result).UserID);
            Assert.Equal(new[] { "101", "102" }, db.GetStudentsAllAsync().Result.Select(s => s.StudentID).OrderBy(s => s));
            Assert.Equal(7, db.GetStudentAttendanceAllByIdAsync("101").Result.Count);
            Assert.Equal(4, db.GetStudentHolidayAllByIdAsync("101").Result.Count);
            Assert.Equal(5, db.GetStudentSubjectAllByIdAsync("2", "101").Result.Count);
            Assert.Equal(7, db.GetStudentTimeTableDetailsAllByIdAsync("2", "101").Result.Count);
            Assert.Equal(2, db.GetAcademicYearDetailsAllAsync().Result.Count);
            Assert.Contains(db.GetEventsAllAsync().Result, e => e.Title == "Annual Sports Day");
            Assert.Equal(("101", "5", "1", "2"), (SessionHelpers.CurrentStudentsID, SessionHelpers.CurrentStudentClassID,
                SessionHelpers.CurrentStudentDivisionID, SessionHelpers.CurrentAcademicYearID));
        }

        [Fact]
        public void CallAndMessageAskTheLauncherToOpenTheirAddresses()
        {
            StartSignedOut();
            // OpenedAddresses is static and shared across tests, so it is cleared to leave only
            // this test's four taps.
            Xamarin.Essentials.Launcher.OpenedAddresses.Clear();
            Phone.Tap("btnCall");
            Phone.Tap("btnMessage");
            Phone.Type("tbxFirm", "demo");
            Phone.Tap("btnVerify");
            // Before a school is verified, the buttons open the app's default numbers. After
            // verifying demo they open the school's numbers, so the expected list holds two pairs
            // in tap order.
            Phone.Tap("btnCall");
            Phone.Tap("btnMessage");
            Assert.Equal(new[] { "tel:05550100200", "sms:5550100100", "tel:5550198765", "sms:5550123456" },
                Xamarin.Essentials.Launcher.OpenedAddresses);
        }

        [Fact]
        public void ForgotPasswordWalksSendVerifyAndReset()
        {
            StartSignedOut();
            Phone.Type("tbxFirm", "demo");
            Phone.Tap("btnVerify");
            Phone.Tap("btnForgotPassword");
            Phone.Tap("btnSend");
            Assert.IsType<ForgotPasswordVerifyPage>(Phone.Screen());
            Phone.Tap("btnVerify");
            Assert.IsType<ForgotPasswordResetPage>(Phone.Screen());
            // Update ends the walk on the login page, with nothing of the walk left to go back to.
            Phone.Tap("btnReset");
            Assert.IsType<MainPage>(Phone.Screen());
            Assert.Null(Phone.PendingDialog);
            Phone.Back();
            Assert.IsType<FirmSelectPage>(Phone.Screen());
        }

        [Fact]
        public void DashboardOpensTilesSetsTheYearAndOpensSiblings()
        {
            SignIn();
            Phone.Tap("Calendar");
            Assert.IsType<CalendarPage>(Phone.Screen());
            Phone.Back();
            Phone.Tap("tbiAcademicYear");
            Assert.Equal(new[] { "2025-2026", "2026-2027" }, Phone.PendingDialog.Buttons);
            // Sign-in left year ID 2 active. Choosing 2025-2026 must switch the session to ID 1
            // and relabel the toolbar item.
            Phone.Answer("2025-2026");
            Assert.Equal("1", SessionHelpers.CurrentAcademicYearID);
            Assert.Contains("tbiAcademicYear: 2025-2026", Show());
            Phone.Tap("lblSiblingName");
            Assert.IsType<SiblingPage>(Phone.Screen());
        }

        [Fact]
        public void SwitchStudentSetsTheSessionStudentClassAndDivision()
        {
            SignIn();
            Phone.Tap("lblSiblingName");
            string screen = Show();
            Assert.Contains("Aarav Kumar Sharma | Admn No : GVS-2021-014 | Class 5 A", screen);
            // The double space is part of the expected text and matches a student whose middle
            // name is empty.
            Assert.Contains("Diya  Sharma | Admn No : GVS-2018-102 | Class 8 B", screen);
            // Row 1 is the second sibling. Its division ID is 3 even though it is shown as B, so
            // IDs and letters must not be confused.
            Phone.Select("listView", 1);
            Assert.Equal(("102", "8", "3"), (SessionHelpers.CurrentStudentsID, SessionHelpers.CurrentStudentClassID,
                SessionHelpers.CurrentStudentDivisionID));
        }

        [Fact]
        public void ProfileTabShowsTheCurrentStudent()
        {
            SignIn();
            Phone.Tap("Profile");
            string screen = Show();
            Assert.Contains("StudentName: Aarav Kumar Sharma", screen);
            Assert.Contains("ClassDivision: Class 5 A", screen);
            Assert.Contains("AdmissionNo: GVS-2021-014", screen);
            Assert.Contains("FatherName: Rohit Sharma", screen);
            Assert.Contains("MotherName: Neha Sharma", screen);
            Assert.Contains("Address: 12 Lake View, Pune", screen);
            Assert.Contains("GuardianNo: 5550111002", screen);
            Assert.Contains("BloodGroup: B+", screen);
        }

        [Fact]
        public void NotificationTabListsAPushedMessage()
        {
            SignIn();
            // A fresh GUID makes the title unique, so a notification left over from another test
            // cannot satisfy the check.
            string title = "Bus late " + Guid.NewGuid().ToString("N");
            Phone.Push(title, "Route 4 runs 20 minutes late");
            Phone.Tap("Notification");
            string screen = Show();
            Assert.Contains(title, screen);
            Assert.Contains("Route 4 runs 20 minutes late", screen);
        }

        [Fact]
        public void MenuOpensItsPagesAndLogoutSignsOut()
        {
            SignIn();
            Phone.Menu();
            Phone.Tap("TimeTable");
            Assert.IsType<TimeTablePage>(Phone.Screen());
            Phone.Back();
            Phone.Menu();
            Phone.Tap("Syllabus");
            Assert.IsType<SyllabusPage>(Phone.Screen());
            Phone.Back();
            Phone.Menu();
            Phone.Tap("News");
            Assert.IsType<NewsPage>(Phone.Screen());
            Phone.Back();
            Phone.Menu();
            Phone.Tap("btnLogout");
            Assert.IsType<FirmSelectPage>(Phone.Screen());
            Assert.Empty(App.Database.GetLoginUserAllAsync().Result);
            Assert.Empty(App.Database.GetStudentsAllAsync().Result);
            // Logout must clear both stored tables and reset the session IDs to empty strings, not
            // to null.
            Assert.Equal(("", ""), (SessionHelpers.CurrentStudentsID, SessionHelpers.CurrentAcademicYearID));
        }

        // ---- rules the sign-in rests on ----

        /// <summary>
        /// A second server whose data has more users (several role flags each) and no year flagged
        /// current, the years in reverse order.
        /// </summary>
        static readonly Lazy<string> OtherServer = new Lazy<string>(() =>
        {
            // Five steps up from the build output folder (bin, configuration and framework below
            // the test project) reach the folder that holds stubs. This assumes the usual output
            // layout.
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..",
                "stubs", "SchoolServer", "seed.json")));
            var users = data["users"].AsArray();
            foreach (var (name, flags) in new[] { ("adminparent", new[] { "IsAdmin", "IsParent" }),
                ("parentstaff", new[] { "IsParent", "IsStaff" }), ("staffstudent", new[] { "IsStaff", "IsStudent" }) })
            {
                // Cloning the first user keeps its password and other fields. Clearing IsParent
                // leaves only the listed flags true, so staffstudent has IsStaff and IsStudent and
                // nothing else.
                var u = users[0].DeepClone();
                u["UserName"] = name;
                u["IsParent"] = false;
                foreach (var f in flags)
                    u[f] = true;
                users.Add(u);
            }
            // DeepClone is needed because a System.Text.Json node can belong to only one parent,
            // and the originals still sit in the old array.
            var years = data["academicYears"].AsArray().Reverse().Select(y => y.DeepClone()).ToArray();
            foreach (var y in years)
                y["IsCurrent"] = false;
            data["academicYears"] = new JsonArray(years);
            // A GUID in the file name keeps separate runs from sharing or overwriting the same
            // temporary seed.
            string file = Path.Combine(Path.GetTempPath(), "brivaza-other-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, data.ToJsonString());
            // Server.Start returns the address that SignInElsewhere assigns to
            // CGlobal.website_url_api. Lazy ensures that both tests reuse this one server.
            return Server.Start(file);
        });

        /// <summary>From FirmSelectPage, signs in as user against the other server, then points the app back.</summary>
        void SignInElsewhere(string user)
        {
            string usual = CGlobal.website_url_api;
            CGlobal.website_url_api = OtherServer.Value;
            try
            {
                LogIn(user);
            }
            finally
            {
                // Restoring in finally keeps a failed login from leaving later tests pointed at
                // the other server.
                CGlobal.website_url_api = usual;
            }
        }

        [Fact]
        public void SignInTakesTheFirstTrueRoleFlag()
        {
            StartSignedOut();
            // The expected roles fix the check order. Admin wins over Parent (adminparent gives
            // 1), Parent wins over Staff (parentstaff gives 4, not 2), and Staff wins over Student
            // (staffstudent gives 2).
            foreach (var (user, role) in new[] { ("parent1", 4), ("adminparent", 1), ("parentstaff", 4), ("staffstudent", 2) })
            {
                SignInElsewhere(user);
                Assert.Equal(role, Assert.Single(App.Database.GetLoginUserAllAsync().Result).RoleTypeId);
                Phone.Menu();
                // Logging out after each user empties the stored user table, so Assert.Single sees
                // only the next sign-in.
                Phone.Tap("btnLogout");
            }
        }

        [Fact]
        public void SignInWithNoCurrentYearTakesTheLastYear()
        {
            StartSignedOut();
            SignInElsewhere("parent1");
            // With no year flagged current, the reversed list ends with 2025-2026. Taking the last
            // year gives ID 1, where taking the first would give 2026-2027.
            Assert.Equal("1", SessionHelpers.CurrentAcademicYearID);
            Assert.Contains("tbiAcademicYear: 2025-2026", Show());
        }
    }
}
