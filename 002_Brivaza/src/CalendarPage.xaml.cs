using System;
using System.Collections.Generic;
using System.Linq;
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
                var days = new Dictionary<DateTime, List<CalendarEventItem>>();
                void Add(DateTime day, string name, string description)
                {
                    if (!days.ContainsKey(day.Date))
                        days[day.Date] = new List<CalendarEventItem>();
                    days[day.Date].Add(new CalendarEventItem { Name = name, Description = description });
                }

                foreach (Events e in await App.Database.GetEventsAllAsync())
                {
                    if (e.Fromdate == null)
                        continue;
                    DateTime to = e.Todate != null && e.Todate.Value.Date > e.Fromdate.Value.Date ? e.Todate.Value.Date : e.Fromdate.Value.Date;
                    for (DateTime d = e.Fromdate.Value.Date; d <= to; d = d.AddDays(1))
                        Add(d, e.Title, e.EventName);
                }
                foreach (StudentHoliday h in await App.Database.GetStudentHolidayAllByIdAsync(SessionHelpers.CurrentStudentsID))
                {
                    Add(h.FromDate, h.HolidayName, "Holiday");
                }

                var events = new EventCollection();
                foreach (var day in days)
                    events[day.Key] = day.Value;
                calendar.Events = events;
            }
            catch (Exception)
            {
            }
        }
    }
}
