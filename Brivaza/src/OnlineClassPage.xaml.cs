/*
 * Lists the current student's online classes and, when a row is tapped, asks for camera and
 * microphone access before passing the chosen row to a platform service obtained through
 * DependencyService. OnAppearing first fills the list from the local database. It then calls
 * GlobalFunctions.OnlineClassDetails, and if that returns true it queries again and rebuilds the
 * rows with a formatted date and a status label. Each database row is copied field by field into
 * an OnlineClassViewModel, which the list binds to and the launch service receives.
 */
using System;
using System.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineClassPage : ContentPage
    {
        public OnlineClassPage()
        {
            InitializeComponent();
            // This handler is subscribed once per page instance, so every selection runs the
            // permission checks and then the launch.
            listView.ItemSelected += ListView_ItemSelected;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // Clearing the selection at the end raises this event again with a null item, and this
            // return stops that second pass.
            if (e.SelectedItem == null) return;
            var objOnlineClassViewModel = (OnlineClassViewModel)e.SelectedItem;
            // Camera and then microphone are each checked. Only a status other than Granted leads
            // to the optional explanation alert and a request.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>() !=
                PermissionStatus.Granted)
            {
                //Need to grant permission
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                {
                    await DisplayAlert("Permission Required", "Camera permission required", "OK");
                }

                await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
            }

            if (await CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>() !=
                PermissionStatus.Granted)
            {
                //Need to grant permission
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Microphone))
                {
                    await DisplayAlert("Permission Required", "Audio permission required", "OK");
                }

                await CrossPermissions.Current.RequestPermissionAsync<MicrophonePermission>();
            }
            // The launch follows both blocks without looking at what the requests returned.
            // Resetting SelectedItem afterwards lets the same row be tapped again.
            DependencyService.Get<ILaunchActivity>().LaunchMethod(objOnlineClassViewModel);
            ((ListView)sender).SelectedItem = null;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Cached rows are shown first. When the query gives null or no rows, ItemsSource keeps
            // its earlier value.
            var classes = await App.Database.GetOnlineClassByStudentIdAsync(SessionHelpers.CurrentStudentsID);
            if (classes != null && classes.Count() > 0)
            {
                // This first mapping leaves SessionDateTime and Status null.
                listView.ItemsSource = classes.Select(t => new OnlineClassViewModel()
                {
                    Id = t.Id,
                    SessionDate = t.SessionDate,
                    RoomName = t.RoomName,
                    SubjectName = t.SubjectName,
                    SessionTime = t.SessionTime,
                    StaffName = t.StaffName,
                    StatusID = t.StatusID,
                    OnlineClassID = t.OnlineClassID,
                    RoomID = t.RoomID,
                    AttendeePwd = t.AttendeePwd,
                    DivisionID = t.DivisionID,
                    ClassID = t.ClassID,
                    StudentID = t.StudentID
                })
                                .ToList();
            }

            // Only a true result leads to the second query and rebuild.
            if (await GlobalFunctions.OnlineClassDetails(SessionHelpers.CurrentStudentsID))
            {
                classes = await App.Database.GetOnlineClassByStudentIdAsync(SessionHelpers.CurrentStudentsID);
                // SessionDateTime is the short date followed by the session length. For a session
                // starting at 10:00 with SessionTime 90, the end is 11:30, and 11:30 minus 10:00
                // gives 01:30:00. Status maps StatusID 451, 452, 454 and 453 to Scheduled,
                // Ongoing, Completed and Deleted, and any other value to NotActive.
                if (classes != null && classes.Count() > 0)
                    listView.ItemsSource = classes.Select(t => new OnlineClassViewModel()
                    { 
                        Id = t.Id,
                        SessionDate = t.SessionDate,
                        RoomName = t.RoomName,
                        SubjectName = t.SubjectName,
                        SessionTime = t.SessionTime,
                        StaffName = t.StaffName,
                        StatusID = t.StatusID,
                        OnlineClassID = t.OnlineClassID,
                        RoomID = t.RoomID,
                        AttendeePwd = t.AttendeePwd,
                        DivisionID = t.DivisionID,
                        ClassID = t.ClassID,
                        StudentID = t.StudentID,
                        SessionDateTime = t.SessionDate.ToShortDateString() + " " + System.Convert.ToString(t.SessionDate.AddMinutes(t.SessionTime).TimeOfDay - t.SessionDate.TimeOfDay),
                        Status = t.StatusID == 451 ? "Scheduled" : t.StatusID == 452 ? "Ongoing" : t.StatusID == 454 ? "Completed" : t.StatusID == 453 ? "Deleted" : "NotActive" })
                            .ToList();
            }
        }

    }

    /// <summary>
    /// Holds a flat copy of one online class row, used as the list item. SessionDateTime and Status
    /// are set only by the second mapping in OnAppearing.
    /// </summary>
    public class OnlineClassViewModel {
        public long Id { get; set; }
        public string RoomName { get; set; }
        public DateTime SessionDate { get; set; }
        public string SubjectName { get; set; }
        /// <summary>
        /// Counted in minutes, since the page passes it to AddMinutes.
        /// </summary>
        public int SessionTime { get; set; }
        public string StaffName { get; set; }
        public int StatusID { get; set; }
        public long OnlineClassID { get; set; }
        public string RoomID { get; set; }
        public string AttendeePwd { get; set; }
        public string DivisionID { get; set; }
        public string ClassID { get; set; }
        public string StudentID { get; set; }
        public string SessionDateTime { get; set; }
        public string Status { get; set; }

    }
}
