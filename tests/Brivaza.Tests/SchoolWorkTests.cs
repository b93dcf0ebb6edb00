/*
 * Tests the school-work screens one class per feature: timetable, syllabus, news, attendance,
 * calendar, exam reports, circulars, assignments and parent-teacher chat. Each class reaches its
 * screen through the AppTest helpers and asserts on the text from Show() or on the stored database
 * rows. Expand buttons are found by item number, taken as the one right after a header label.
 * Reports are checked by waiting for the launcher to open a new file and reading that file as PDF
 * text. The assignment test puts a temporary photo path in BRIVAZA_PICK_PHOTO and always clears it
 * in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Brivaza.Tests
{
    /// <summary>
    /// Opens the timetable from the menu and checks that its day groups start collapsed and that
    /// each header button expands or collapses only its own day's periods.
    /// </summary>
    public class TimeTableTests : AppTest
    {
        [Fact]
        public void MenuOpensTheStoredPeriodsByDayAndAHeaderButtonExpandsAndCollapsesIt()
        {
            SignIn();
            Phone.Menu();
            Phone.Tap("TimeTable");
            Assert.IsType<TimeTablePage>(Phone.Screen());
            string screen = Show();
            Assert.Contains("Monday - 3 periods", screen);
            Assert.Contains("Tuesday - 2 periods", screen);
            Assert.Contains("Wednesday - 2 periods", screen);
            // Every day starts collapsed: its header shows the period count, but no subject row is
            // visible.
            Assert.DoesNotContain("Mathematics", screen);
            Phone.Tap(HeaderButton("Monday"));
            Assert.Contains("1 | Mathematics | Meera Iyer", Show());
            // A second tap on the same header button collapses the day again.
            Phone.Tap(HeaderButton("Monday"));
            Assert.DoesNotContain("Mathematics", Show());
        }

        [Fact]
        public void EachHeaderTogglesOnlyItsOwnDay()
        {
            SignIn();
            Phone.Menu();
            Phone.Tap("TimeTable");
            // Wednesday and Monday are opened together, so both days' rows, 3 + 2, must show at
            // once.
            Phone.Tap(HeaderButton("Wednesday"));
            Phone.Tap(HeaderButton("Monday"));
            var rows = Rows();
            Assert.Equal(3 + 2, rows.Length);
            // Closing Wednesday leaves Monday's 3 rows open, with its first period still first.
            Phone.Tap(HeaderButton("Wednesday"));
            Assert.Equal(3, Rows().Length);
            Assert.Contains("1 | Mathematics | Meera Iyer", Rows()[0]);
        }

        string[] Rows()
        {
            // Show comes first, as in every helper here that reads Phone.Items.
            Show();
            return Phone.Items.Where(i => i.Kind == "row").Select(i => i.Text).ToArray();
        }

        /// <summary>The button that follows the day's header label.</summary>
        string HeaderButton(string day)
        {
            // Show first, so the label is found on the current screen.
            Show();
            var label = Phone.Items.First(i => i.Kind == "label" && i.Text.StartsWith(day + " - "));
            // The button is taken as the item right after the day's label: a label numbered 7
            // gives "#8".
            return "#" + (label.Number + 1);
        }
    }

    /// <summary>
    /// Opens the syllabus from the menu and checks that head subjects expand to their sub-subjects
    /// and that switching sibling shows that student's subjects instead.
    /// </summary>
    public class SyllabusTests : AppTest
    {
        [Fact]
        public void MenuOpensHeadSubjectsThatExpandToSubSubjects()
        {
            SignIn();
            Phone.Menu();
            Phone.Tap("Syllabus");
            Assert.IsType<SyllabusPage>(Phone.Screen());
            string screen = Show();
            Assert.Contains("Mathematics - 2 sub-subjects", screen);
            Assert.Contains("Environmental Studies", screen);
            // Sub-subjects stay hidden until their head subject is expanded.
            Assert.DoesNotContain("Arithmetic", screen);
            Assert.DoesNotContain("Science", screen);
            // The expand button is the item right after the Mathematics header, by the same
            // next-number rule as the timetable.
            var button = "#" + (Phone.Items.First(i => i.Text.StartsWith("Mathematics")).Number + 1);
            Phone.Tap(button);
            screen = Show();
            Assert.Contains("53 | Arithmetic | MAT5-A", screen);
            Assert.Contains("54 | Geometry | MAT5-G", screen);
            // Tapping the same button again collapses the sub-subjects.
            Phone.Tap(button);
            Assert.DoesNotContain("Arithmetic", Show());

            // Another student's subjects once the student is switched.
            Phone.Back();
            // The sibling name opens the list of students, and row 1 switches to the other
            // student.
            Phone.Tap("lblSiblingName");
            Phone.Select("listView", 1);
            Phone.Back();
            Phone.Menu();
            Phone.Tap("Syllabus");
            screen = Show();
            Assert.Contains("Science - 2 sub-subjects", screen);
            // After the switch the first student's subjects are gone entirely, not merely added
            // to.
            Assert.DoesNotContain("Mathematics", screen);
        }
    }

    /// <summary>
    /// Opens news from the menu and checks that only the parents' items are listed, that they are
    /// stored locally, and that a row opens its details page.
    /// </summary>
    public class NewsTests : AppTest
    {
        [Fact]
        public void MenuListsTheParentsNewsAndARowOpensItsDetails()
        {
            SignIn();
            Phone.Menu();
            Phone.Tap("News");
            // Waiting for the item to appear keeps the checks that follow, including the one for
            // an absent item, off a list that is still loading.
            WaitFor(() => Show().Contains("Winter Vacation"));
            string screen = Show();
            Assert.Contains("Sports Day", screen);
            Assert.Contains("Winter Vacation", screen);
            // News meant for staff must not reach the parents' list.
            Assert.DoesNotContain("Staff Meeting", screen);
            // The item must also be kept in the local database.
            Assert.Contains((App.Database.GetNewsDetailsAllAsync().Result), n => n.Heading == "Winter Vacation");
            Phone.Select("listView", 1);
            Assert.IsType<NewsDetailsPage>(Phone.Screen());
            screen = Show();
            Assert.Contains("lblTitle: Winter Vacation", screen);
            Assert.Contains("The school will remain closed for winter vacation from 24 December to 1 January.", screen);
        }
    }

    /// <summary>
    /// Checks the attendance calendar: the forenoon and afternoon status for a school day, and the
    /// holiday shown in place of attendance.
    /// </summary>
    public class AttendanceTests : AppTest
    {
        [Fact]
        public void CalendarShowsTheDaysAttendanceAndHolidays()
        {
            OpenTile("Attendance");
            Assert.IsType<StudentAttendancePage>(Phone.Screen());
            Phone.SetDate("dayPicker", new DateTime(2026, 12, 2));
            // Forenoon and afternoon are recorded separately, and the next date has the opposite
            // pair.
            Assert.Contains("Forenoon: Present, Afternoon: Absent", Show());
            Phone.SetDate("dayPicker", new DateTime(2026, 12, 8));
            Assert.Contains("Forenoon: Absent, Afternoon: Present", Show());
            Phone.SetDate("dayPicker", new DateTime(2026, 12, 25));
            string screen = Show();
            Assert.Contains("Christmas", screen);
            Assert.Contains("Holiday", screen);
            // On a holiday the holiday's name is shown and no forenoon line at all.
            Assert.DoesNotContain("Forenoon", screen);
        }
    }

    /// <summary>
    /// Checks that the calendar shows each stored event on its days and that a holiday date shows
    /// the holiday rather than the events.
    /// </summary>
    public class CalendarTests : AppTest
    {
        [Fact]
        public void CalendarShowsStoredEventsOnEachOfTheirDaysAndHolidays()
        {
            OpenTile("Calendar");
            Assert.IsType<CalendarPage>(Phone.Screen());
            Phone.SetDate("dayPicker", new DateTime(2026, 12, 22));
            Assert.Contains("Science Exhibition", Show());
            // This event falls in the next calendar year, so the range of dates read covers more
            // than one year.
            Phone.SetDate("dayPicker", new DateTime(2027, 1, 9));
            Assert.Contains("Parent Teacher Meeting", Show());
            Phone.SetDate("dayPicker", new DateTime(2026, 12, 25));
            string screen = Show();
            Assert.Contains("Christmas", screen);
            Assert.Contains("Holiday", screen);
            // The holiday date shows the holiday and none of the exhibition's entries.
            Assert.DoesNotContain("Exhibition", screen);
        }
    }

    /// <summary>
    /// Checks the four exam report kinds: their pickers, the PDF each one saves and opens, and the
    /// refusal when no exam is chosen.
    /// </summary>
    public class ExamReportTests : AppTest
    {
        [Fact]
        public void CaReportIsAskedForSavedAndOpened()
        {
            OpenTile("Exam Report");
            // The term and category pickers are filled as soon as the tile opens.
            Assert.Equal(new[] { "Term 1", "Term 2" }, Choices("pickerCATerm"));
            Assert.Equal(new[] { "Continuous Assessment", "Term Exam" }, Choices("pickerFinalExamCategory"));
            Phone.Pick("pickerCATerm", 0);
            Phone.Pick("pickerCAExamCategory", 0);
            // A Grade Book choice with no exams leaves the CA exams as they are.
            Phone.Pick("pickerGbTerm", 1);
            Phone.Pick("pickerGbExamCategory", 1);
            Phone.Pick("pickerCAExam", 0);
            // The CA report's file name must start with the kind and the student, here CA_101_.
            string report = Report("btnCAReport", "CA_101_");
            Assert.Contains("Continuous Assessment Report - 2026-2027", report);
            Assert.Contains("Unit Test 1", report);
            Assert.Contains("Mathematics: 18 / 20", report);
            // The report holds only the exam that was chosen, not the term exam.
            Assert.DoesNotContain("Mid Term", report);
        }

        [Fact]
        public void OtherReportsSendTheirOwnChoicesAndKind()
        {
            OpenTile("Exam Report");
            Phone.Pick("pickerTwTerm", 0);
            Phone.Pick("pickerTwExamCategory", 1);
            // The termwise report uses its own term and category pickers and holds only that
            // category's exams.
            string report = Report("btnTwReport", "TW_101_");
            Assert.Contains("Termwise Report", report);
            Assert.Contains("Mid Term", report);
            Assert.DoesNotContain("Unit Test 1", report);

            Phone.Pick("pickerFinalExamCategory", 0);
            // The final report needs only a category, and category 0 gives the unit tests and not
            // the mid term.
            report = Report("btnFinalReport", "Final_101_");
            Assert.Contains("Final Report", report);
            Assert.Contains("Unit Test 1", report);
            Assert.DoesNotContain("Mid Term", report);

            Phone.Pick("pickerGbTerm", 0);
            Phone.Pick("pickerGbExamCategory", 1);
            Phone.Pick("pickerGbExam", 0);
            // The Grade Book report is saved under its own GB prefix.
            report = Report("btnGbReport", "GB_101_");
            Assert.Contains("Grade Book", report);
            Assert.Contains("Mid Term", report);
            Assert.DoesNotContain("Unit Test 1", report);
        }

        [Fact]
        public void ExamPickerHoldsTheExamsOfTheChosenTermAndCategoryAndAMissingExamIsRefused()
        {
            OpenTile("Exam Report");
            Phone.Pick("pickerCATerm", 0);
            Phone.Pick("pickerCAExamCategory", 1);
            // The exam picker is refilled each time the term or category changes: category 1 of
            // term 0 gives only the mid term.
            Assert.Equal(new[] { "Mid Term" }, Choices("pickerCAExam"));
            Phone.Pick("pickerCATerm", 1);
            // Term 1 has no exam in category 1, so the picker is empty.
            Assert.Empty(Choices("pickerCAExam"));
            Phone.Pick("pickerCAExamCategory", 0);
            Assert.Equal(new[] { "Unit Test 2" }, Choices("pickerCAExam"));
            // Noting the count before the tap lets the test show that a refused request opens
            // nothing.
            int opened = Launcher.OpenedAddresses.Count;
            Phone.Tap("btnCAReport");
            // With no exam chosen, the tap only shows the mandatory-fields alert.
            Assert.Equal("All fields are mandatory", Phone.PendingDialog?.Message);
            Assert.Equal("Alert", AlertTitle());
            Assert.Equal(opened, Launcher.OpenedAddresses.Count);
        }

        string[] Choices(string picker)
        {
            Show();
            // The picker is found by control name, and its Target is cast to Picker to read the
            // options as shown.
            return ((Picker)Phone.Items.First(i => i.Name == picker).Target).Items.ToArray();
        }

        /// <summary>Taps a Get Report button; the PDF the launcher was asked to open, as text.</summary>
        string Report(string button, string prefix)
        {
            // Noting the count lets the wait below end only when this tap has opened a new
            // address.
            int opened = Launcher.OpenedAddresses.Count;
            Phone.Tap(button);
            WaitFor(() => Launcher.OpenedAddresses.Count > opened);
            // The opened address is a file URI, and LocalPath turns it into the file's path on
            // disk.
            string path = new Uri(Launcher.OpenedAddresses.Last()).LocalPath;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Reports");
            // Reports must be saved in the Reports folder under local application data.
            Assert.Equal(folder, Path.GetDirectoryName(path));
            Assert.StartsWith(prefix, Path.GetFileName(path));
            string pdf = File.ReadAllText(path);
            // The file is read as text, and it must start with the PDF header.
            Assert.StartsWith("%PDF", pdf);
            return pdf;
        }
    }

    /// <summary>
    /// Opens the circulars tile and checks that only the class's circulars are listed and stored,
    /// and that a circular link goes out through the launcher.
    /// </summary>
    public class CircularTests : AppTest
    {
        [Fact]
        public void ClassCircularsAreListedAndALinkOpensThroughTheLauncher()
        {
            OpenTile("Circular");
            WaitFor(() => Show().Contains("Fee Reminder"));
            string screen = Show();
            Assert.Contains("Fee Reminder | Admin | 01/12/2026 | Second term fees are due by 15 January.", screen);
            Assert.Contains("Field Trip", screen);
            // A circular for another class must not be listed.
            Assert.DoesNotContain("Science Olympiad", screen);
            // Exactly two circulars must be stored locally for this class and division.
            Assert.Equal(2, App.Database.GetStudentCircularAllByIdAsync("2", "5").Result.Count);
            Phone.Tap("Circular Link");
            Assert.Equal("https://greenvalley.example/circulars/fees.pdf", Launcher.OpenedAddresses.Last());
        }
    }

    /// <summary>
    /// Checks listing assignments by type, opening their details, and submitting work with a photo
    /// picked from BRIVAZA_PICK_PHOTO.
    /// </summary>
    public class AssignmentTests : AppTest
    {
        [Fact]
        public void HomeworkIsListedAndAPickedPhotoIsUploadedAndSubmitted()
        {
            // A fresh temporary folder and a Guid in the content mean that the upload fetched back
            // later can only be this test's file.
            string photo = Path.Combine(Directory.CreateTempSubdirectory().FullName, "work.jpg");
            string content = "photo " + Guid.NewGuid();
            File.WriteAllText(photo, content);
            // The photo path is passed to the app through this variable, and the finally block
            // clears it so later tests are not affected.
            Environment.SetEnvironmentVariable("BRIVAZA_PICK_PHOTO", photo);
            try
            {
                OpenTile("Assignment");
                Phone.Pick("pickerType", 0);
                Phone.Tap("btnGetAssignments");
                Assert.Contains("Fractions worksheet | Subject : Mathematics | Posted By : Meera Iyer | Posted On : 10/12/2026 | Not Done", Show());
                Phone.Select("listView", 1);
                Assert.Contains("lblHomework: Solve exercise 4.2, questions 1 to 10.", Show());
                Phone.Type("txtComments", "done");
                Phone.Type("txtDescription", "my work");
                // Without a picked photo nothing is submitted, and the student is told so.
                Phone.Tap("Submit");
                Assert.Equal("Something went wrong", AlertTitle());
                Phone.Tap("Upload Files");
                // Upload Files picks the photo named in the variable, and only after that does
                // Submit go through.
                Phone.Tap("Submit");
                Phone.Back();
                // Fetching the list again shows the homework's status changed from Not Done to
                // Submitted.
                Phone.Tap("btnGetAssignments");
                Assert.Contains("Fractions worksheet | Subject : Mathematics | Posted By : Meera Iyer | Posted On : 10/12/2026 | Submitted", Show());
                // The detail page's attachment link opens the submitted file.
                Phone.Select("listView", 1);
                Phone.Tap("lblFilepathStudent");
                using var http = new HttpClient();
                // The address opened by the link is fetched from the server, and its content must
                // match the photo written at the start.
                Assert.Equal(content, http.GetStringAsync(Launcher.OpenedAddresses.Last()).Result);
            }
            finally { Environment.SetEnvironmentVariable("BRIVAZA_PICK_PHOTO", null); }
        }

        [Fact]
        public void TypePickerChoosesHomeworkActivityOrProjectAndNoTypeIsRequired()
        {
            OpenTile("Assignment");
            Phone.Tap("btnGetAssignments");
            // Fetching with no type chosen gives the Required alert.
            Assert.Equal("Required", AlertTitle());
            // Type index 1 lists activities and index 2 projects, each list without the other's
            // entries.
            Phone.Pick("pickerType", 1);
            Phone.Tap("btnGetAssignments");
            string screen = Show();
            Assert.Contains("Leaf collection", screen);
            Assert.DoesNotContain("Essay", screen);
            Phone.Select("listView", 0);
            screen = Show();
            Assert.Contains("lblHomework: Collect five different leaves and paste them in your scrapbook.", screen);
            Assert.Contains("lblLink: Link : https://greenvalley.example/leaves", screen);
            Phone.Back();
            Phone.Pick("pickerType", 2);
            Phone.Tap("btnGetAssignments");
            screen = Show();
            Assert.Contains("Water cycle model", screen);
            Assert.DoesNotContain("Leaf collection", screen);

            // A homework listed before the picker changes stays a homework: its file is in the homework folder.
            Phone.Pick("pickerType", 0);
            Phone.Tap("btnGetAssignments");
            // Changing the picker without fetching again leaves the homework list on screen.
            Phone.Pick("pickerType", 1);
            Phone.Select("listView", 0);
            Phone.Tap("lblFilepathStudent");
            // The opened file is in the homework folder, so the row keeps the type it was fetched
            // with and not the picker's current one.
            Assert.Equal(Server.Url + "/Uploads/Student/StudentHomeworks/essay-101.jpg", Launcher.OpenedAddresses.Last());
        }
    }

    /// <summary>
    /// Checks the parent-teacher chat: the thread list, starting a new chat with its greeting,
    /// sending messages, and an empty list for another academic year.
    /// </summary>
    public class ParentTeacherChatTests : AppTest
    {
        [Fact]
        public void ThreadsAreListedANewChatSaysHiAndTheChatSendsMessages()
        {
            OpenTile("PTC");
            // The wait is for the first thread row, with its teacher's name, to appear before it
            // is selected.
            WaitFor(() => Show().Contains("row listView.0: Meera Iyer | "));
            Phone.Select("listView", 0);
            Assert.Contains("Good evening ma'am, Aarav was unwell today.", Show());
            Phone.Back();
            Phone.Tap("New Chat");
            string screen = Show();
            // The new chat list shows each staff member with their role.
            Assert.Contains("Meera Iyer | Class Teacher", screen);
            Assert.Contains("Rahul Verma", screen);
            Phone.Select("listView", 1);
            // Choosing a staff member asks for confirmation before the chat opens with a greeting.
            Assert.Equal("Say Hi to Rahul Verma", Phone.PendingDialog.Message);
            Phone.Answer("Okay");
            Assert.IsType<PTCchatPage>(Phone.Screen());
            // Confirming sends "Hi" as the first message of the new thread.
            Assert.Contains("row listView.0: Hi", Show());
            string text = "Homework question " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Phone.Type("txtMessage", text);
            Phone.Tap("btnSend");
            // The message just sent shows as row 0, so the newest message comes first.
            Assert.Contains("row listView.0: " + text, Show());
            // Back on the list, the new thread is there (a stored thread keeps its first last message).
            Phone.Back();
            Phone.Back();
            Assert.Contains("Rahul Verma | Hi", Show());

            // With no threads stored (signed out and in again) and none in 2025-2026, the empty list
            // shows the thread started from it.
            Phone.Back();
            Phone.Menu();
            // Logging out and in again clears the stored threads, so the list comes only from the
            // server.
            Phone.Tap("btnLogout");
            LogIn();
            Phone.Tap("tbiAcademicYear");
            Phone.Answer("2025-2026");
            Phone.Tap("PTC");
            // No thread exists for this year, so the list starts empty.
            Assert.DoesNotContain("row listView.0", Show());
            Phone.Tap("New Chat");
            Phone.Select("listView", 1);
            Phone.Answer("Okay");
            Phone.Back();
            Phone.Back();
            // The thread started from the empty list must then appear on it, with its greeting as
            // the last message.
            Assert.Contains("row listView.0: Rahul Verma | Hi", Show());
        }
    }
}
