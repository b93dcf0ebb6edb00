/*
 * Shows the current student's profile by loading their record with the session's student ID each
 * time the page appears and copying its fields into the page's controls.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to the page reloads the record.
            var data = await App.Database.GetStudentByIdAsync(SessionHelpers.CurrentStudentsID);

            FatherName.Text = data.FatherName;
            MotherName.Text = data.MotherName;
            GuardianNo.Text = data.FatherNo;
            BloodGroup.Text = data.BloodGroup;
            DOB.Text = data.DOB.ToShortDateString();
            Address.Text = data.Address;
            StudentName.Text = data.Name;
            AdmissionNo.Text = data.AdmissionNo;
            ClassDivision.Text = data.Class + " " + data.Division;
            // The photo source is a URL string joined from the session's school URL, a fixed
            // uploads path and the record's image ID.
            StudentImage.Source = SessionHelpers.CurrentSchoolUrl + "/Uploads/Student/StudentProfile/" + data.StudentImageID;
        }
    }
}
