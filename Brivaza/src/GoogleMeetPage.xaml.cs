/*
 * Shows the current student's Google Meet sessions in a list and opens a meeting's link when a
 * joinable row is tapped. Each time the page appears it reads the locally stored meetings for the
 * session's academic year and student and binds them straight away. It then calls
 * GlobalFunctions.GoogleMeetings and reads the database again to rebind the list. Rows are wrapped
 * in GoogleMeetViewModel, which carries a joinable flag that decides both the sort order and
 * whether a tap does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;

using Xamarin.Essentials;

namespace Brivaza
{
    public partial class GoogleMeetPage : ContentPage
    {

        /// <summary>
        /// Starts with no items bound; OnAppearing fills the list.
        /// </summary>
        public GoogleMeetPage()
        {
            InitializeComponent();
            listView.ItemSelected += ListView_ItemSelected;
            listView.ItemsSource = null;
        }
        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler raises ItemSelected again with
            // null, and this return ends that second call.
            if (e.SelectedItem == null)
                return;

            GoogleMeetViewModel item = (GoogleMeetViewModel)e.SelectedItem;

            // Rows outside the joining window ignore taps. MeetingLink must parse as an absolute
            // URI for the Uri constructor.
            if (item.IsVisible)
            {
                await Launcher.OpenAsync(new Uri(item.MeetingLink));
            }
            ((ListView)sender).SelectedItem = null; //de-select the row



        }
        /// <summary>
        /// Runs on every appearance, so returning to the page reloads the meetings.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            activityLoader.IsVisible = true;
            try
            {
                // The first read binds the stored rows so the list is not empty while the
                // following call is awaited.
                List<GoogleMeetings> meetings = await App.Database.GetStudentGoogleMeetingsByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                if (meetings != null && meetings.Count() > 0)
                {
                    // IsVisible marks a meeting as joinable from 10 minutes before its start until
                    // its end. For a 10:00–11:00 meeting, it is true at 9:55 and false at 9:49 and
                    // at 11:00. The sort puts joinable rows first, each group ordered by start
                    // time.
                    listView.ItemsSource = meetings.Select(s => new GoogleMeetViewModel()
                    {
                        StudentID = s.StudentID,
                        AcademicYearID = s.AcademicYearID,
                        CalendarID = s.CalendarID,
                        ClassID = s.ClassID,
                        Description = s.Description,
                        DivisionID = s.DivisionID,
                        EndTime = s.EndTime,
                        EventLink = s.EventLink,
                        Location = s.Location,
                        MeetingCode = s.MeetingCode,
                        MeetingLink = s.MeetingLink,
                        StaffName = s.StaffName,
                        StartTime = s.StartTime,
                        StatusID = s.StatusID,
                        Summary = s.Summary,
                        Subject = s.Subject,
                        Time = s.StartTime.ToString() + " " + s.EndTime.ToShortTimeString(),
                        IsVisible = DateTime.Now > s.StartTime.AddMinutes(-10)
                                && DateTime.Now < s.EndTime ? true : false
                    }).OrderByDescending(t => t.IsVisible).ThenBy(t => t.StartTime).ToList();
                    activityLoader.IsVisible = false;
                }
                // Passes the session's year, student, class and division IDs.
                bool result = await GlobalFunctions.GoogleMeetings(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID,
                    SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID);

                // This condition holds for either return value, so the database is read again
                // whatever the call returns.
                if (result || !result)
                {
                    meetings = await App.Database.GetStudentGoogleMeetingsByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                    if (meetings != null && meetings.Count() > 0)
                    {
                        listView.ItemsSource = meetings.Select(s => new GoogleMeetViewModel()
                        {
                            StudentID = s.StudentID,
                            AcademicYearID = s.AcademicYearID,
                            CalendarID = s.CalendarID,
                            ClassID = s.ClassID,
                            Description = s.Description,
                            DivisionID = s.DivisionID,
                            EndTime = s.EndTime,
                            EventLink = s.EventLink,
                            Location = s.Location,
                            MeetingCode = s.MeetingCode,
                            MeetingLink = s.MeetingLink,
                            StaffName = s.StaffName,
                            StartTime = s.StartTime,
                            StatusID = s.StatusID,
                            Summary = s.Summary,
                            Subject = s.Subject,
                            Time = s.StartTime.ToString() + " " + s.EndTime.ToShortTimeString(),
                            IsVisible = DateTime.Now > s.StartTime.AddMinutes(-10)
                                    && DateTime.Now < s.EndTime ? true : false
                        }).OrderByDescending(t => t.IsVisible).ThenBy(t => t.StartTime).ToList();
                        activityLoader.IsVisible = false;
                        listView.IsVisible = true;
                        lblNoData.IsVisible = false;
                    }
                    else
                    {
                        // With no rows after the second read, the list is hidden and the no-data
                        // label is shown instead.
                        activityLoader.IsVisible = false;
                        listView.IsVisible = false;
                        lblNoData.IsVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the spinner is hidden and a generic alert is shown. The list
                // keeps whatever was bound before the failure.
                activityLoader.IsVisible = false;
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }

        }
    }
}
