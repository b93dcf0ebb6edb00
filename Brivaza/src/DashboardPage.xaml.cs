/*
 * Shows a dashboard of twelve tappable menu buttons laid out in a grid. Each button carries a
 * command string, and menuButtonClick turns that string into a page pushed onto the Detail
 * navigation of the master-detail main page. Tapping the student name label opens SiblingPage. The
 * academic year toolbar item lists the years from App.Database in an action sheet and stores the
 * chosen ID in SessionHelpers. OnAppearing reads the current student and academic year IDs from
 * SessionHelpers to refresh both labels, so those values must be set before the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Net.Http;

namespace Brivaza
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Built once in the constructor and read only there; the order of the entries decides each
        /// button's grid cell.
        /// </summary>
        List<MenuViewModel> menuItems;
        public DashboardPage ()
		{
            InitializeComponent();
            // This push uses the default animation, unlike the menu buttons, which navigate
            // without animation.
            TapGestureRecognizer navigationTapRecognizer = new TapGestureRecognizer();
            navigationTapRecognizer.Tapped += async (s, e) =>
            {
                await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new SiblingPage());
            };
            lblSiblingName.GestureRecognizers.Add(navigationTapRecognizer);

            // Subscribed once, but the handler queries the database on every click, so years added
            // later still appear.
            tbiAcademicYear.Clicked += TbiAcademicYear_Clicked;

            menuItems = new List<MenuViewModel>();
            // Each tapCommand must equal a case label in menuButtonClick character for character.
            // The switch has no default branch, so an unmatched string makes the tap do nothing.
            menuItems.Add(new MenuViewModel { Title = "Attendance", imageIcon = "attendance.png", tapCommand = "AttendanceButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Calendar", imageIcon = "calender.png", tapCommand = "CalendarButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Exam Report", imageIcon = "exam_report.png", tapCommand = "ExamReportButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Fee Structure", imageIcon = "fee_structure.png", tapCommand = "FeeStructureButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Fee Collection", imageIcon = "fee_collection.png", tapCommand = "FeeCollectionButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Pay Online", imageIcon = "pay_online.png", tapCommand = "PayOnlineButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Circular", imageIcon = "circular.png", tapCommand = "CircularButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "Assignment", imageIcon = "assignment.png", tapCommand = "AssignmentButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "PTC", imageIcon = "ptc.png", tapCommand = "PTCButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "S Meet", imageIcon = "liveclass.png", tapCommand = "OnlineClassButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "e-Learning", imageIcon = "elesson.png", tapCommand = "ElessonButtonTapped" });
            menuItems.Add(new MenuViewModel { Title = "G Meet", imageIcon = "gmeet.png", tapCommand = "GMeetButtonTapped" });

            // New RowDefinition and ColumnDefinition objects default to star sizing, so the four
            // rows and three columns share the grid's space equally.
            gridDashboard.RowDefinitions.Add(new RowDefinition());
            gridDashboard.RowDefinitions.Add(new RowDefinition());
            gridDashboard.RowDefinitions.Add(new RowDefinition());
            gridDashboard.RowDefinitions.Add(new RowDefinition());
            gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            gridDashboard.ColumnDefinitions.Add(new ColumnDefinition());
            // Indexes menuItems across both loops, so it advances once per placed button rather
            // than once per row.
            int counter = 0;
            // Fills a 4x3 grid row by row: item n goes to row n / 3, column n % 3. The twelve items
            // fill rows 0 to 3; more than twelve are dropped without notice.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // This break leaves only the inner loop. With fewer than twelve items, each
                    // later row breaks at once and its cells stay empty. For example, with 10
                    // items, index 9 lands at row 3, column 0, and columns 1 and 2 of that row
                    // stay empty.
                    if (counter >= menuItems.Count)
                        break;
                    // Declared inside the loop body, so each Command lambda below captures its own
                    // menuItem. Capturing counter instead would make every button use the value
                    // counter holds after the loops finish.
                    MenuViewModel menuItem = menuItems[counter];
                    counter += 1;

                    DashboardButton dashboardButton = new DashboardButton
                    {
                        Label = menuItem.Title,
                        Icon = ImageSource.FromFile(menuItem.imageIcon),
                    };

                    dashboardButton.Padding = 10;
                    dashboardButton.VerticalOptions = LayoutOptions.Center;
                    dashboardButton.HorizontalOptions = LayoutOptions.Center;

                    var MenuButtonTapGesture = new TapGestureRecognizer()
                    {
                        Command = new Command((s) => menuButtonClick(menuItem.tapCommand))
                    };
                    dashboardButton.GestureRecognizers.Add(MenuButtonTapGesture);
                    // The Grid.Children.Add overload takes the column before the row, so j is the
                    // column and i is the row.
                    gridDashboard.Children.Add(dashboardButton, j, i);
                }
            }
        }

        /// <summary>
        /// Maps a menu command string to the page to open. Pages are pushed without animation. Only
        /// the Detail navigation of the main page is used, so this works only while MainPage is a
        /// HomeMasterDetailsPage; otherwise the cast gives null and the push throws.
        /// </summary>
        public async void menuButtonClick(string action_name)
        {
            // TimeTable, Syllabus and News have cases here but no entry in menuItems, so these
            // cases run only when some other caller passes those strings.
            switch (action_name)
            {
                case "TimeTableButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new TimeTablePage(), false);
                    break;
                case "SyllabusButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new SyllabusPage(), false);
                    break;
                case "AttendanceButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new StudentAttendancePage(), false);
                    break;

                case "CalendarButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new CalendarPage(), false);
                    break;
                case "NewsButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new NewsPage(), false);
                    break;
                case "ExamReportButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new ExamReportPage(), false);
                    break;
                case "FeeStructureButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeStructurePage(), false);
                    break;
                case "FeeCollectionButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeCollectionPage(), false);
                    break;
                case "PayOnlineButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeOnlinePaymentPage(), false);
                    break;
                case "CircularButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new StudentCircularPage(), false);
                    break;
                case "AssignmentButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new AssignmentPage(), false);
                    break;
                case "PTCButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new PTCPage(), false);
                    break;
                case "OnlineClassButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new OnlineClassPage(), false);
                    break;
                case "ElessonButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new ELessonPage(), false);
                    break;
                case "GMeetButtonTapped":
                    await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new GoogleMeetPage(), false);
                    break;
            }
        }

        private async void TbiAcademicYear_Clicked(object sender, EventArgs e)
        {
            // Loads every academic year row each time the toolbar item is clicked; nothing is
            // cached between clicks.
            List<AcademicYearDetails> academicYearLst = await App.Database.GetAcademicYearDetailsAllAsync();
            var yearIdByName = new Dictionary<string, string>();

            foreach (AcademicYearDetails academicyearDetail in academicYearLst)
            {
                // Keeps the first ID seen for each name. If two rows share a name with IDs A and
                // B, the sheet shows the name once, and picking it stores A.
                if (!yearIdByName.ContainsKey(academicyearDetail.AcademicYearName))
                {
                    yearIdByName.Add(academicyearDetail.AcademicYearName, academicyearDetail.AcademicYearID);
                }
            }
            // The year names become the action sheet buttons. An empty table gives a sheet with
            // only Cancel.
            string[] items = yearIdByName.Keys.ToArray();
            // The returned string is the text of the tapped button, which is why it can be used
            // below as the dictionary key. The check below covers both the Cancel text and a null
            // or empty result.
            string action = await DisplayActionSheet("Select an academic year", "Cancel", null, items);

            if (!string.IsNullOrEmpty(action) && action != "Cancel")
            {
                // Only the session value changes here. This page reloads nothing, and other code
                // reads the new ID from SessionHelpers.
                SessionHelpers.CurrentAcademicYearID = yearIdByName[action];

                // Uses the same " ▼" suffix as OnAppearing, so the label looks the same whether it
                // was set by a selection or by a page refresh.
                tbiAcademicYear.Text = action + " ▼";
            }
        }

        protected override async void OnAppearing()
        {
            // OnAppearing runs each time the page becomes visible again, including when a pushed
            // page is popped. A student or year changed in SessionHelpers meanwhile is therefore
            // shown on return.
            base.OnAppearing();

            var Student = await App.Database.GetStudentByIdAsync(SessionHelpers.CurrentStudentsID);
            // The trailing " ▼" marks the label as tappable. The tap recognizer set up in the
            // constructor opens SiblingPage from it.
            lblSiblingName.Text = Student.Name + " ▼";

            // Looks up the year by the ID stored in the session, so after a selection in
            // TbiAcademicYear_Clicked the label and the session stay in step across page visits.
            AcademicYearDetails academicYearDetail = await App.Database.GetAcademicYearByIdAsync(SessionHelpers.CurrentAcademicYearID);
            tbiAcademicYear.Text = academicYearDetail.AcademicYearName + " ▼";
        }

        /// <summary>
        /// These event-style handlers push the same pages as menuButtonClick, but they use
        /// PushAsync's default animation instead of passing false. The menu grid built in the
        /// constructor does not use them.
        /// </summary>
        public async void TimeTableButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new TimeTablePage());
        }

        public async void SyllabusButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new SyllabusPage());
        }

        public async void AttendanceButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new StudentAttendancePage());
        }

        public async void CalendarButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new CalendarPage());
        }
        public async void NewsButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new NewsPage());
        }
        public async void ExamReportButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new ExamReportPage());
        }
        public async void FeeCollectionButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeCollectionPage());
        }
        public async void FeeStructureButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeStructurePage());
        }
        public async void PayOnlineButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new FeeOnlinePaymentPage());
        }
        public async void OnlineClassButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new OnlineClassPage());
        }
        public async void ElessonButtonTapped(object sender, EventArgs args)
        {
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new ELessonPage());
        }
        public async void GMeetButtonTapped(object sender, EventArgs args)
        {
            // Like the other handlers, this assumes MainPage is a HomeMasterDetailsPage; any other
            // main page makes the cast return null before Detail is read.
            await (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new GoogleMeetPage());
        }

	}

}
