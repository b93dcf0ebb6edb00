using System;
using System.Linq;
using Xamarin.Forms;

namespace Brivaza
{
    public partial class PTCPage : ContentPage
    {
        public PTCPage()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent because listView is only created
            // there.
            listView.ItemSelected += ListView_ItemSelected;
        }
        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item, and this
            // return ignores that second call.
            if (e.SelectedItem == null)
                return;

            var staffParentChatViewModel = (StaffParentChatViewModel)e.SelectedItem;
            // The chat page receives only MessegeID. The row is deselected after the push
            // completes, so the same chat can be tapped again on return.
            await Navigation.PushAsync(new PTCchatPage(staffParentChatViewModel.MessegeID));
            ((ListView)sender).SelectedItem = null; // de-select the row
        }
        protected async override void OnAppearing()
        {

            base.OnAppearing();
           
            try
            {
               // The cached rows are shown first so the list fills before the server call
               // finishes. A null or empty result leaves ItemsSource as it was.
               var masters= await App.Database.GetStaffParentChatMasterAllAsync();
                if(masters!=null && masters.Count() >0)
                {
                    // This first projection does not set StaffImageID, so rows drawn from the
                    // cache have no staff image until the second projection below replaces the
                    // list.
                    listView.ItemsSource = masters.Select(t => new StaffParentChatViewModel()
                    {
                        StudentID = t.StudentID,
                        Id = t.Id,
                        LastMessage = t.LastMessage,
                        LastMessageDate = t.LastMessageDate,
                        LastMessageIsRead = t.LastMessageIsRead,
                        MessegeID = t.MessegeID,
                        StaffID = t.StaffID,
                        StaffName = t.StaffName,
                        StudentName = t.StudentName
                    }).ToList();
                }
                // The sync is scoped by the session's current academic year, student, class and
                // division IDs.
                var responseParent = await GlobalFunctions.StaffParentChats(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID, SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID);
                if (responseParent || !responseParent)
                {
                    // The store is read again so the list reflects any rows that changed while the
                    // sync call ran.
                    masters = await App.Database.GetStaffParentChatMasterAllAsync();
                    if (masters != null && masters.Count() > 0)
                    {
                        listView.ItemsSource = masters.Select(t => new StaffParentChatViewModel()
                        {
                            StudentID = t.StudentID,
                            Id = t.Id,
                            LastMessage = t.LastMessage,
                            LastMessageDate = t.LastMessageDate,
                            LastMessageIsRead = t.LastMessageIsRead,
                            MessegeID = t.MessegeID,
                            StaffID = t.StaffID,
                            StaffName = t.StaffName,
                            StudentName = t.StudentName,
                            StaffImageID = SessionHelpers.CurrentSchoolUrl + "/Uploads/Staff/Profile/" + t.StaffImageID

                        }).ToList();
                        listView.IsVisible = true;
                    }
                    else
                    {
                        // Hidden only when the store is still empty after the refresh; a later
                        // non-empty load shows it again.
                        listView.IsVisible = false;
                    }

                }
            }
            catch (Exception)
            {
                // Any exception from the store or the sync ends up here. The list keeps whatever
                // source and visibility it already had.
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
        }
        async void NewChat(object sender, EventArgs e)
        {
            // Opens the staff list, from which a new conversation is started.
            await Navigation.PushAsync(new PTCStaffListPage());
        }
    }
    /// <summary>
    /// Row model for the chat list. This page fills only some of these properties; the academic
    /// year, class, division and detail fields stay at their defaults.
    /// </summary>
    public class StaffParentChatViewModel
    {
        public long Id { get; set; }
        public long MessegeID { get; set; }
        public string AcademicYearID { get; set; }
        public string ClassID { get; set; }
        public string DivisionID { get; set; }
        public long MessegeDetailID { get; set; }
        public string LastMessage { get; set; }
        public DateTime LastMessageDate { get; set; }
        public string StudentName { get; set; }
        public string StudentID { get; set; }
        public string StaffName { get; set; }
        public string StaffID { get; set; }
        public bool LastMessageIsRead { get; set; }
        public string ClassName { get; set; }
        public string DivisionName { get; set; }
        public string StaffImageID { get; set; }

    }
}
