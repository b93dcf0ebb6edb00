/*
 * Runs the app's navigation drawer page: the constructor fills the drawer with three fixed entries
 * and wires the logout button, and choosing an entry pushes the matching page onto the detail
 * navigation stack and closes the drawer. When the page appears, the drawer header shows the first
 * stored login user, with a photo URL built from the current school URL. Logout deletes the local
 * database and, only when that succeeds, blanks the session fields and pushes a firm selection
 * page. Exceptions in the constructor, logout and selection handlers are caught and ignored.
 */
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class HomeMasterDetailsPage : MasterDetailPage
    {
        public HomeMasterDetailsPage()
        {
            try
            {

                InitializeComponent();

                // The drawer list is filled before the logout handler is attached, so an exception
                // here also leaves logout unwired.
                navigationDrawerList.ItemsSource = GetMasterPageLists();

                btnLogout.Clicked += BtnLogout_Clicked;
            }
            catch (Exception ex)
            {
            }
        }

        private async void BtnLogout_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Session state is cleared only when the delete reports true; on false the handler
                // does nothing and the user stays where they are.
                bool IsDelete = App.Database.DeleteDatabase(App.dbpath);

                if (IsDelete == true)
                {
                    SessionHelpers.CurrentAcademicYearID = "";
                    SessionHelpers.CurrentStudentClassID = "";
                    SessionHelpers.CurrentStudentDivisionID = "";
                    SessionHelpers.CurrentStudentsID = "";
                    SessionHelpers.CurrentEntityName = "";
                    SessionHelpers.CurrentSchoolUrl = "";
                    SessionHelpers.CurrentSchoolID = "";


                    // The page is reached through Application.Current.MainPage; if that is not a
                    // HomeMasterDetailsPage, the cast yields null and the resulting exception is
                    // absorbed by the catch.
                    HomeMasterDetailsPage objHomeMasterDetailsPage = Application.Current.MainPage as HomeMasterDetailsPage;

                    await objHomeMasterDetailsPage.Detail.Navigation.PushAsync(new FirmSelectPage(true));



                }

            }
            catch (Exception ex)
            {

            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            List<LoginUser> listAllUser = await App.Database.GetLoginUserAllAsync();

            // Only the first stored user is shown; with an empty list the header labels and image
            // keep their previous values.
            LoginUser user = listAllUser.FirstOrDefault();
            if (user == null)
                return;
            lblLoggedInEmail.Text = user.Email;
            lblLoggedInUserName.Text = user.Name;

            // For example, with school URL S and Image "a.jpg", the source becomes S +
            // "/Uploads/Student/StudentProfile/a.jpg".
            imgLoggedInUser.Source = SessionHelpers.CurrentSchoolUrl + "/Uploads/Student/StudentProfile/" + user.Image;
        }

        private void OnMenuSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // A null SelectedItem makes item.Title throw, and the catch absorbs it; the
                // selection is cleared at the end so the same entry can be chosen again.
                var item = e.SelectedItem as MasterPageList;

                // Titles are matched by exact string comparison, so they must stay identical to
                // those built in GetMasterPageLists.
                if (item.Title == "TimeTable")
                {
                    Detail.Navigation.PushAsync(new TimeTablePage());
                    IsPresented = false;
                }
                else if (item.Title == "Syllabus")
                {
                    Detail.Navigation.PushAsync(new SyllabusPage());
                    IsPresented = false;
                }
                else if (item.Title == "News")
                {
                    Detail.Navigation.PushAsync(new NewsPage());
                    IsPresented = false;
                }
                else
                {
                    // Any other title is stored under "MenuName", and Detail is replaced by a
                    // fresh navigation stack, which discards the pages already pushed on it.
                    Application.Current.Properties["MenuName"] = item.Title;

                    Detail = new NavigationPage(new HomeTabbedPage());

                    IsPresented = false;
                }



                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The order of this list is the order of the entries in the drawer.
        /// </summary>
        List<MasterPageList> GetMasterPageLists()
        {
            return new List<MasterPageList>()
            {
                new MasterPageList
                {
                    Title = "TimeTable",
                    Icon = "timetable.png"
                },
                new MasterPageList
                {
                    Title = "Syllabus",
                    Icon = "syllabus.png"
                },
                new MasterPageList
                {
                    Title = "News",
                    Icon = "news.png"
                }
            };
        }
    }
}
