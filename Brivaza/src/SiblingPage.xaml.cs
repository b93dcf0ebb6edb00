/*
 * Lists every student from the app database as display rows and records the tapped student in
 * shared session state. Each time the page appears, student records are mapped into
 * StudentListViewModel rows. Tapping a row copies its student, class and division IDs into
 * SessionHelpers and then clears the selection. A button inside a row shows an alert naming its
 * CommandParameter.
 */
using Brivaza;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class SiblingPage : ContentPage
    {
        public SiblingPage()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent because listView only exists once
            // the XAML has loaded.
            listView.ItemSelected += ListView_ItemSelected;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler raises ItemSelected again with a
            // null item, and this return stops that second call.
            if (e.SelectedItem == null)
                return;

            var item = ((StudentListViewModel)e.SelectedItem);

            // These values overwrite the shared session fields, so the last row tapped wins.
            SessionHelpers.CurrentStudentsID = item.StudentID;
            SessionHelpers.CurrentStudentClassID = item.ClassID;
            SessionHelpers.CurrentStudentDivisionID = item.DivisionID;            

            ((ListView)sender).SelectedItem = null;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The list is fetched and rebuilt on every appearance, so changes made elsewhere show
            // up when the user returns.
            var AllStudents = await App.Database.GetStudentsAllAsync();
            listView.ItemsSource = AllStudents.Select(t => new StudentListViewModel
            {
                StudentID = t.StudentID,
                ClassID = t.ClassID,
                DivisionID = t.DivisionID,
                StudentName = t.Name,
                StudentImage = SessionHelpers.CurrentSchoolUrl + "/Uploads/Student/StudentProfile/" + t.StudentImageID,
                StudentAdmissionNo = "Admn No : " + t.AdmissionNo,
                StudentClass = t.Class,
                StudentDivision = t.Division
            }).ToList();
        }

        async void OnCellClicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            var res = button.CommandParameter;
            // Walks up four parents to reach the page, which requires Button → StackLayout →
            // ViewCell → ListView → ContentPage nesting; any other layout throws
            // InvalidCastException.
            await ((ContentPage)((ListView)((ViewCell)((StackLayout)button.Parent).Parent).Parent).Parent).DisplayAlert("Clicked", res + " button was clicked", "OK");
        }
    }

    /// <summary>
    /// A flattened display row that keeps the IDs so the selection handler can read them back.
    /// </summary>
    public class StudentListViewModel
    {
        public string StudentID { get; set; }
        public string ClassID { get; set; }
        public string DivisionID { get; set; }
        public string StudentName { get; set; }
        public string StudentImage { get; set; }
        public string StudentAdmissionNo { get; set; }
        public string StudentClass { get; set; }
        public string StudentDivision { get; set; }
    }
}
