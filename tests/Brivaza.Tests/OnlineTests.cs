/*
 * Drives the app through a simulated phone against the test server, tapping, picking and typing by
 * control name and asserting on the text Show() returns for the current screen. It covers online
 * classes, e-learning lessons and their exercises, Google Meet, the fee pages and the payment
 * gateway, push registration and staff-side WebApi calls. Launcher.OpenedAddresses is read both
 * before and after an action, so that only the addresses the action itself opened are compared.
 * OpenFractionsLesson, OpenQuestion and Answer chain together to reach a question on the Exercise
 * tab, answer it and bring back the alert text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Brivaza.Tests
{
    /// <summary>
    /// Online classes, e-learning, Google Meet, fees and payment, push registration and the staff-side calls.
    /// </summary>
    public class OnlineTests : AppTest
    {
        [Fact]
        public void OnlineClassAsksPermissionsAndJoinsTheRoomTheLiveClassServerKnows()
        {
            OpenTile("S Meet");
            Assert.Contains("Class 5A EVS", Show());
            Assert.Contains(" 00:40:00 | Scheduled", Show());
            // The listed class must also be stored locally for student 101 with its room ID, not
            // just shown on screen.
            Assert.Contains(App.Database.GetOnlineClassByStudentIdAsync("101").Result, c => c.RoomID == "10_05-30");

            // Opening a class row must leave camera and microphone permission granted before the
            // room can be joined.
            Phone.Select("listView", 0);
            Assert.Equal(PermissionStatus.Granted, CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>().Result);
            Assert.Equal(PermissionStatus.Granted, CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>().Result);
            Assert.Contains("lblRoomName: Room Name : Class 5A Mathematics", Show());
            Phone.Tap("btnJoinRoom");
            Assert.IsType<LiveClassPage>(Phone.Screen());

            // Each class joins its own room of the school.
            Phone.Back();
            // Two Backs leave the live class page and then the room details, returning to the
            // class list.
            Phone.Back();
            Phone.Select("listView", 1);
            Phone.Tap("btnJoinRoom");
            // The cast chain reads the joined page as a WebView holding an HTML source, and it
            // throws if the page is built any other way.
            var room = (HtmlWebViewSource)((WebView)((ContentPage)Phone.Screen()).Content).Source;
            // The mn parameter names the room, so the second row must reach a room other than the
            // first row's.
            Assert.Contains(Server.Url + "/?m=demo&mn=room-5a-evs&", room.Html);
        }

        [Fact]
        public void ELessonOfTheDayShowsVideosLinksExercisesAndComments()
        {
            OpenFractionsLesson();
            // Index 1 is the lesson's second video, and the player must point at its upload on the
            // server.
            Phone.Pick("pickerVideo", 1);
            Assert.Equal(Server.Url + "/Uploads/Elesson/fractions-2.mp4", Phone.Screen().FindByName<VideoPlayer>("videoplayer").Source.Uri);
            Phone.Tap("Links");
            Assert.Contains("Fraction games", Show());

            Phone.Tap("Exercise");
            // Choice mcq2 is the right option for this question and earns the full 2 marks.
            Assert.Equal("You got 2.0 marks.", Answer("Quick quiz", "Which fraction is the largest?", "mcq2", "btnMcqSubmit"));

            Phone.Tap("Comments");
            // The Guid suffix makes the text unique, so the assertion can only match the comment
            // posted now and not one left on the server earlier.
            string comment = "Why is 1/2 bigger? " + Guid.NewGuid().ToString("N");
            Phone.Type("chatTextInput", comment);
            Show();
            // The last tappable item on the screen is taken as the send button, so this step
            // depends on that button staying last.
            Phone.Tap("#" + Phone.Items.Last(i => i.Kind == "tap").Number);
            Assert.Contains("Aarav Kumar Sharma | " + comment, Show());

            // The next day's lesson has no videos and its own exercise.
            Phone.Back();
            // The lesson list only reloads for the new date once btnSession is tapped.
            Phone.SetDate("startDatePicker", new DateTime(2026, 12, 15));
            Phone.Tap("btnSession");
            Phone.Select("listView", 0);
            Phone.Tap("Exercise");
            string screen = Show();
            Assert.Contains("Decimal check", screen);
            Assert.DoesNotContain("Quick quiz", screen);
        }

        [Fact]
        public void AnswersAreMarkedByTheOptionChosen()
        {
            OpenFractionsLesson();
            Phone.Tap("Exercise");
            // The same choice, mcq2, scores 0 here, so marks follow the option chosen for each
            // question and not the control name.
            Assert.Equal("You got 0.0 marks.", Answer("Quick quiz", "3/6 is equal to", "mcq2", "btnMcqSubmit"));
            // The same question is answered twice: tf2 gains 1 mark, then tf1 gives 0, so every
            // submit is marked afresh.
            Assert.Equal("You got 1.0 marks.", Answer("True or false", "2/5 is greater than 3/5.", "tf2", "btnTfSubmit"));
            Assert.Equal("You got 0.0 marks.", Answer("True or false", "2/5 is greater than 3/5.", "tf1", "btnTfSubmit"));
            foreach (var (question, answer) in new[] { ("What is a proper fraction?", "The numerator is less than the denominator."),
                ("What is an improper fraction?", "The numerator is greater than the denominator.") })
            {
                // Each descriptive answer is typed, submitted and its alert dismissed, then Back
                // returns to the Exercise tab for the next question.
                OpenQuestion("Explain", question);
                Phone.Type("txtAnswer", answer);
                Phone.Tap("btnDescriptiveSubmit");
                Phone.Answer("Okay");
                Phone.Back();
            }

            // Reopened, a question shows the student's own answer, and submitting again sends the choice made.
            Phone.Back();
            Phone.Select("listView", 0);
            Phone.Tap("Exercise");
            OpenQuestion("Explain", "What is an improper fraction?");
            Assert.Contains("txtAnswer: \"The numerator is greater than the denominator.\"", Show());
            Phone.Back();
            OpenQuestion("Quick quiz", "3/6 is equal to");
            // Nothing is checked before this submit, so the 0.0 result shows that the stored
            // choice, mcq2, is what gets sent.
            Phone.Tap("btnMcqSubmit");
            Assert.Equal("You got 0.0 marks.", Phone.PendingDialog?.Message);
        }

        [Fact]
        public void GoogleMeetOpensOnlyAMeetingInItsTimeWindow()
        {
            OpenTile("G Meet");
            Assert.Contains("Reading session", Show());
            Assert.Contains(App.Database.GetStudentGoogleMeetingsByIdAsync("2", "101").Result, m => m.MeetingCode == "klm-nopq-rst");
            // Noting the count first lets the check below look only at addresses opened by these
            // two selections.
            int opened = Launcher.OpenedAddresses.Count;

            Phone.Select("listView", 1);
            Phone.Select("listView", 0);
            // Only the first row's meeting opens: selecting the row outside its time window adds
            // no address at all.
            Assert.Equal(new[] { "https://meet.example/abc-defg-hij" }, Launcher.OpenedAddresses.Skip(opened));

            // A year with no meetings lists none.
            Phone.Back();
            // The academic year is changed from the toolbar item, and the year is given as the
            // answer to its dialog.
            Phone.Tap("tbiAcademicYear");
            Phone.Answer("2025-2026");
            Phone.Tap("G Meet");
            Assert.DoesNotContain("Reading session", Show());
        }

        [Fact]
        public void FeesAreListedAndPayOnlineTakesThePayableToTheGateway()
        {
            OpenTile("Fee Structure");
            Assert.Contains("Amount : 1200 | Fee Name : Bus Fee", Show());
            Phone.Back();
            Phone.Tap("Fee Collection");
            Assert.Contains("Receipt No : R-1042", Show());
            Phone.Back();

            Phone.Tap("Pay Online");
            // Mode index 1 and row 1 select the bus fee, whose parts are summed in the payable
            // worked out below.
            Phone.Pick("pickerMode", 1);
            Phone.Select("listView", 1);
            Phone.Tap("btnProceed");
            // Bus fee 1200 + tax 60 + the fine of 50 once its due date (10 Dec 2026) has passed, + cheque bounce fine 200 - advance 500.
            int payable = 1200 + 60 + (DateTime.Today > new DateTime(2026, 12, 10) ? 50 : 0) + 200 - 500;
            Assert.Contains("lblPayable: Payable : " + payable, Show());

            Phone.Tap("btnProceed");
            // Assert.IsType hands back the gateway page, which is kept so that its result can be
            // read after the page has closed.
            var gateway = Assert.IsType<CyvodorConnect>(Phone.Screen());
            Assert.Contains("Amount: INR " + payable + " Customer: Test Name Status: not paid", Show());
            // Reaching the SDK param address ends the gateway, and with the payment still unpaid
            // the result is FAILED.
            Phone.Navigated(Server.Url + "/mobilesdk/param");
            Assert.IsType<FeeOnlineConfirmationPage>(Phone.Screen());
            Assert.Equal("FAILED", gateway.getResult().Status);

            Phone.Tap("btnProceed");
            gateway = Assert.IsType<CyvodorConnect>(Phone.Screen());
            // Closing the gateway by hand gives the status "Txn Cancelled", not "FAILED".
            Phone.Tap("Close");
            Assert.IsType<FeeOnlineConfirmationPage>(Phone.Screen());
            Assert.Equal("Txn Cancelled", gateway.getResult().Status);
        }

        [Fact]
        public void PayableSumsTheBalancesAddsChequeFinesAndTakesOffTheAdvance()
        {
            OpenTile("Pay Online");
            Phone.Pick("pickerMode", 1);
            // Rows 0 and 1 are both selected, and the four balances counted below come from these
            // two selections.
            Phone.Select("listView", 0);
            Phone.Select("listView", 1);
            Phone.Tap("btnProceed");

            string screen = Show();
            // The pattern needs "| " before "Payable", so it takes only the balances on the rows
            // and skips the "lblPayable: Payable :" total.
            var balances = Regex.Matches(screen, @"\| Payable : (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(4, balances.Count);
            Assert.Contains("lblTotal: Total : " + balances.Sum(), screen);
            // Worked example: with balances summing to 2000, the payable is 2000 + 200 cheque fine
            // - 500 advance = 1700.
            Assert.Contains("lblPayable: Payable : " + (balances.Sum() + 200 - 500), screen);
        }

        [Fact]
        public void SignedInDeviceIsRegisteredForPushMessages()
        {
            // A fresh install: the phone has not registered this device yet.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Device.json"));
            SignIn();
            // Registration is checked through the captured program output, not through any screen.
            Assert.Contains("push receiver registered for student 101", Output.ToString());
        }

        [Fact]
        public async Task StaffSideCallsAnswerFromTheSchoolData()
        {
            SignIn();
            // The staff calls go straight to WebApi after signing in and are checked against the
            // seeded school data.
            var classes = await WebApi.ClassDivisionDetailsFetch(2, "ST3", "2");
            Assert.Equal("Class 8 B", classes.results.Select(c => c.ClassName + " " + c.DivisionName).Single());
            var register = await WebApi.StudentRegularAttendanceFetch("2", "5", "1", "T1", new DateTime(2026, 12, 14));
            Assert.False(register.results.Single(s => s.FullName == "Kabir Rao").IsAfternoon);
            var subjects = await WebApi.GetSubjectsAndChapters("8", "3");
            Assert.Contains(subjects.results.ChapterItem, c => c.Chapter == "Light" && c.SubjectID == "81");
            var fees = await WebApi.GetFeesDetailsOfStudents("StudentFeeWise");
            // The comparison is ordered, so the tuition fee must come before the bus fee.
            Assert.Equal(new[] { "Tuition Fee", "Bus Fee" }, fees.results.Select(f => f.particular));
        }

        /// <summary>The e-Learning tile, the seed's lessons of 14 Dec 2026, the first one (Fractions).</summary>
        void OpenFractionsLesson()
        {
            // The date is set and the session button tapped before selecting, so that the
            // fractions lesson is row 0.
            OpenTile("e-Learning");
            Phone.SetDate("startDatePicker", new DateTime(2026, 12, 14));
            Phone.Tap("btnSession");
            Assert.Contains("Fractions - introduction", Show());
            Phone.Select("listView", 0);
        }

        /// <summary>On the Exercise tab: opens the group if closed, the question, chooses an answer and submits; the alert's message.</summary>
        string Answer(string group, string question, string choice, string submit)
        {
            OpenQuestion(group, question);
            Phone.Check(choice);
            Phone.Tap(submit);
            // The message is read before Answer("Okay") dismisses the dialog; with no dialog it is
            // null, and the caller's Equal check then fails.
            string message = Phone.PendingDialog?.Message;
            Phone.Answer("Okay");
            // Back leaves the question for the Exercise tab, so the next call can find another
            // group header.
            Phone.Back();
            return message;
        }

        /// <summary>On the Exercise tab: opens the group if closed, then the question.</summary>
        void OpenQuestion(string group, string question)
        {
            Show();
            // Single throws unless exactly one label carries the group's text.
            var header = Phone.Items.Where(i => i.Kind == "label" && i.Text == group).Single();
            // The item at the header's Number index is taken as the group's toggle.
            var toggle = Phone.Items[header.Number];
            // The plus icon marks a closed group, and only then is the toggle tapped, so an open
            // group is not collapsed again.
            if (toggle.Text == "ic_plus_128.png")
                Phone.Tap("#" + toggle.Number);
            // Show runs again so the expanded group's rows can be found.
            Show();
            // The question row is matched by its start, because the row text carries more after
            // the question.
            Phone.Tap("#" + Phone.Items.First(i => i.Kind == "row" && i.Text.StartsWith(question)).Number);
        }
    }
}
