/*
 * Shows the stored thread for one MessegeID, syncs chats for the session's year, class and
 * division, then shows the thread again. A send needs the thread's master row, which supplies the
 * staff ID. The server's reply is stored through GlobalFunctions, and the thread is redrawn only
 * when that storing reports success. Both paths read rows by the same MessegeID, so a new reply
 * shows up only after it has been stored locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    /// <summary>
    /// One parent-teacher thread: its stored messages (StaffParentChatDetails with this MessegeID),
    /// refreshed from the server on appearing; Send posts through SaveStaffParentChat and stores the
    /// reply with SaveStaffParentChats.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PTCchatPage : ContentPage
    {
        /// <summary>
        /// Keys both the master row (title and staff) and the detail rows; it is fixed in the
        /// constructor.
        /// </summary>
        readonly long MessegeID;

        public PTCchatPage(long messegeID)
        {
            InitializeComponent();
            MessegeID = messegeID;
            // Clearing the selection keeps message bubbles from staying highlighted.
            listView.ItemSelected += (sender, e) => { if (e.SelectedItem != null) ((ListView)sender).SelectedItem = null; };
            btnSend.Clicked += BtnSend_Clicked;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Showing before the sync keeps the stored messages on screen while the network
                // call runs; the second call picks up whatever the sync stored.
                await ShowMessages();
                await GlobalFunctions.StaffParentChats(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID,
                    SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID);
                await ShowMessages();
            }
            catch (Exception)
            {
            }
        }

        async System.Threading.Tasks.Task ShowMessages()
        {
            // Without a master row the title is left as it is, but the messages still load.
            StaffParentChatMaster master = await App.Database.GetStaffParentChatMasterByMessageIdAsync(MessegeID);
            if (master != null)
                Title = master.StaffName;
            // Ties on MessageDate are broken by MessegeDetailsID, so messages with the same time
            // keep a fixed order.
            List<StaffParentChatDetails> details = await App.Database.GetStaffParentChatDetailsByMessageIdAsync(MessegeID);
            // Newest first: the turned list shows the first item at the bottom.
            listView.ItemsSource = details.OrderByDescending(t => t.MessageDate).ThenByDescending(t => t.MessegeDetailsID)
                .Select(t => new PTCChatMessageViewModel { Text = t.Message, IsSender = t.IsSender }).ToList();
        }

        async void BtnSend_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace-only text sends nothing.
            string text = txtMessage.Text?.Trim();
            if (string.IsNullOrEmpty(text))
                return;
            try
            {
                StaffParentChatMaster master = await App.Database.GetStaffParentChatMasterByMessageIdAsync(MessegeID);
                // Without the master row there is no staff ID to address, so nothing is sent.
                if (master == null)
                    return;
                // Disabled during the request so one tap sends once. The catch swallows
                // exceptions, so the button is re-enabled below on every path.
                btnSend.IsEnabled = false;
                // Student, class, division and year come from the session; the staff member is the
                // one on this thread.
                WebApiStaffParentChat resp = await WebApi.SaveStaffParentChat(SessionHelpers.CurrentStudentsID
                                                                            , text
                                                                            , SessionHelpers.CurrentStudentClassID
                                                                            , SessionHelpers.CurrentStudentDivisionID
                                                                            , SessionHelpers.CurrentAcademicYearID
                                                                            , master.StaffID
                                                                            , true
                                                                            , "");
                // The text box is cleared only on success, so a message that failed stays in the
                // box to be sent again.
                if (await GlobalFunctions.SaveStaffParentChats(resp))
                {
                    txtMessage.Text = string.Empty;
                    await ShowMessages();
                }
                else
                {
                    await DisplayAlert("Chat", "Message not sent", "OK");
                }
            }
            catch (Exception)
            {
            }
            btnSend.IsEnabled = true;
        }
    }

    /// <summary>
    /// One bubble: its text and whether this side sent it.
    /// </summary>
    public class PTCChatMessageViewModel
    {
        public string Text { get; set; }
        public bool IsSender { get; set; }
    }

    /// <summary>
    /// Messages sent from this side use PTCOutgoingViewCell, the staff's PTCIncomingViewCell.
    /// </summary>
    public class PTCChatTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are built once per selector and shared by every row.
        /// </summary>
        readonly DataTemplate incoming = new DataTemplate(typeof(PTCIncomingViewCell));
        readonly DataTemplate outgoing = new DataTemplate(typeof(PTCOutgoingViewCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every item must be a PTCChatMessageViewModel; the cast fails for any other type.
            return ((PTCChatMessageViewModel)item).IsSender ? outgoing : incoming;
        }
    }
}
