/*
 * Shows an online class's details and reveals a join option once the meeting server reports the
 * room. The constructor fills labels from the passed view model. Each appearance queries the
 * server, and the join button opens the live class page with that same view model.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnlineClassDetailsPage : ContentPage
    {
        /// <summary>
        /// Both server queries in OnAppearing go through this client, rooted at the configured
        /// live-class URL.
        /// </summary>
        BigBlueButton _bbb = new BigBlueButton(CGlobal.liveclass_url + "/bigbluebutton/api", "BBB_SHARED_SECRET_PLACEHOLDER");
        OnlineClassViewModel onlineclass = new OnlineClassViewModel();

        public OnlineClassDetailsPage(OnlineClassViewModel onlineClass)
        {
            InitializeComponent();
            // Replaces the placeholder instance created at the field, so later handlers use the
            // caller's class.
            onlineclass = onlineClass;
            lblRoomName.Text = "Room Name : " + onlineClass.RoomName;
            lblSubjectName.Text = "Subject : " + onlineClass.SubjectName;
            lblSessionDateTime.Text = "Session  : " + onlineClass.SessionDateTime;
            lblStaffName.Text = "Staff : " + onlineClass.StaffName;
            lblStatus.Text = "Status : " + onlineClass.Status;
            btnJoinRoom.Clicked += BtnJoinRoom_Clicked;
        }

        private async void BtnJoinRoom_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new LiveClassPage(onlineclass));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                 // Runs on every appearance, so returning from the live class repeats the server
                 // calls. An exception here leaves the join button hidden and says so.
                 MeetingInfoResponse response = _bbb.GetMeetingInfo(onlineclass.RoomID, onlineclass.AttendeePwd);
                List<Recording> rec = _bbb.GetRecordings(onlineclass.RoomID);
                // Any other return code leaves the frame untouched, and nothing hides it again
                // once shown.
                if (response.ReturnCode == "SUCCESS")
                {
                    frameJoinRoom.IsVisible = true;
                  
                }

            }
            catch(Exception ex)
            {
                DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
        }
        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // The tapped label's ClassId must hold an absolute URI, or the Uri constructor throws.
            await Launcher.OpenAsync(new Uri(((Label)sender).ClassId));
        }
    }
}
