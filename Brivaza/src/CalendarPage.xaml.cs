/*
 * Rebuilds the calendar each time the page appears. Every stored school event is placed on each
 * day of its range, and then each of the current student's holidays is placed on its FromDate.
 * Both go through StudentAttendanceVM.AddEvent, so items that share a day stack in one list. Any
 * exception leaves the events shown before unchanged.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Plugin.Calendar.Models;

namespace Brivaza
{
    /// <summary>
    /// The stored school events (every day from Fromdate to Todate) and the current student's
    /// holidays on the calendar.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage
    {
        public CalendarPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // A new collection on each appearance, so coming back to the page does not
                // duplicate items.
                var events = new EventCollection();
                foreach (Events e in await App.Database.GetEventsAllAsync())
                {
                    // Events without a start date are not shown at all.
                    if (e.Fromdate == null)
                        continue;
                    // A missing end, or one not after the start, gives one day. For example, an
                    // event from the 3rd to the 5th is added on the 3rd, 4th and 5th.
                    DateTime to = e.Todate != null && e.Todate.Value.Date > e.Fromdate.Value.Date ? e.Todate.Value.Date : e.Fromdate.Value.Date;
                    for (DateTime d = e.Fromdate.Value.Date; d <= to; d = d.AddDays(1))
                        StudentAttendanceVM.AddEvent(events, d, new CalendarEventItem { Name = e.Title, Description = e.EventName });
                }
                // Each holiday is marked on its FromDate only.
                foreach (StudentHoliday h in await App.Database.GetStudentHolidayAllByIdAsync(SessionHelpers.CurrentStudentsID))
                {
                    StudentAttendanceVM.AddEvent(events, h.FromDate, new CalendarEventItem { Name = h.HolidayName, Description = "Holiday" });
                }
                // The calendar is assigned once, only after both lists have loaded.
                calendar.Events = events;
            }
            catch (Exception)
            {
            }
        }
    }
}
