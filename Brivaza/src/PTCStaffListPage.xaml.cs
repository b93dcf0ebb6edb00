/*
 * Shows the staff a parent can chat with and opens the chat thread for the chosen staff member.
 * Each time the page appears, it loads the staff list from the web API and maps each entry to a
 * row model. Selecting a row looks for a locally stored chat that has the same StaffID. If none
 * exists, it offers to send "Hi", stores the server's reply locally and opens the new thread.
 */
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PTCStaffListPage : ContentPage
    {
       
        public PTCStaffListPage()
        {
            InitializeComponent();

            listView.ItemSelected += ListView_ItemSelected;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end of this handler raises ItemSelected again
            // with a null item, and this return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            var item = (PTCStaffListViewModel)e.SelectedItem;


            List<StaffParentChatMaster> items =await App.Database.GetStaffParentChatMasterAllAsync();
            // Only the first stored chat with a matching StaffID is used, so its MessegeID picks
            // the thread to open.
            if(items!=null && items.Where(t=>t.StaffID== item.StaffID).Count() > 0)
            {
                await Navigation.PushAsync(new PTCchatPage(items.Where(t => t.StaffID == item.StaffID).FirstOrDefault().MessegeID));
            }
            else
            {
               // DisplayAlert returns true for "Okay" and false for "Later".
               if( await DisplayAlert("Say Hi", "Say Hi to " + item.StaffName, "Okay", "Later") )
                {
                   WebApiStaffParentChat resp= await WebApi.SaveStaffParentChat(SessionHelpers.CurrentStudentsID
                                                                               , "Hi"
                                             , SessionHelpers.CurrentStudentClassID
                                             , SessionHelpers.CurrentStudentDivisionID
                                             , SessionHelpers.CurrentAcademicYearID
                                             , item.StaffID
                                             ,true
                                             ,"");
                    // The reply is saved before its results are checked, so a null or empty reply
                    // is also passed on.
                    await GlobalFunctions.SaveStaffParentChats(resp);
                    if (resp != null && resp.results != null && resp.results.Count() > 0)
                    {
                        await Navigation.PushAsync(new PTCchatPage(resp.results.FirstOrDefault().MessegeID));
                    }
                    else
                    {
                        // When no message comes back, the page is closed instead of opening a
                        // chat.
                        await Navigation.PopAsync();
                    }

                }
               else
                {
                    await Navigation.PopAsync();
                }
            }

            
            ((ListView)sender).SelectedItem = null; //de-select
        }
    
        protected override async void  OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so the list reloads when returning from a chat. An
            // empty or failed response leaves the previous rows in place.
            WebApiPTCStaffList resps = await WebApi.GetPTCStaffList("");

            if (resps != null && resps.results != null && resps.results.Count() > 0)
            {
                listView.ItemsSource =  resps.results.Select(t => new PTCStaffListViewModel()
                {
                    StaffID = t.StaffID,
                    StaffName = t.StaffName,
                    StaffImage = SessionHelpers.CurrentSchoolUrl + "/Uploads/Staff/Profile/" + t.ImageID,
                    IsClassTeacher = t.IsClassTeacher == true ? "Class Teacher" : ""

                }).ToList();
            }
            
        }

        async void OnCellClicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var content = button.CommandParameter;
            // Finds the page by walking up Button, StackLayout, ViewCell and ListView parents, so
            // any other nesting makes a cast throw.
            await ((ContentPage)((ListView)((ViewCell)((StackLayout)(button.Parent)).Parent).Parent).Parent).DisplayAlert("Clicked", content?.ToString() + " button was clicked", "OK");
        }
    }


    /// <summary>
    /// IsClassTeacher holds display text, either "Class Teacher" or an empty string, not a flag.
    /// </summary>
    public class PTCStaffListViewModel
    {
        public string StaffID { get; set; }
        public string StaffName { get; set; }
        public string StaffImage { get; set; }
        public string IsClassTeacher { get; set; }
    }
}
