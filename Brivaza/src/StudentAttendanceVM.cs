/*
 * Creating the view model starts an async load that fills a new EventCollection from the student's
 * stored attendance and holidays. Load then swaps the collection into Events and raises
 * PropertyChanged, so the bound calendar redraws. AddEvent is shared with CalendarPage and keys by
 * date only, so items from several sources on the same day share one list. Month, Year and
 * SelectedDate start at today.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Plugin.Calendar.Models;

namespace Brivaza
{
    /// <summary>
    /// One entry shown under a calendar day.
    /// </summary>
    public class CalendarEventItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// The calendar of StudentAttendancePage: the current student's stored forenoon/afternoon
    /// attendance and holidays, loaded when the view model is created.
    /// </summary>
    public class StudentAttendanceVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replaced as a whole rather than changed in place, so a binding sees one change when
        /// loading ends.
        /// </summary>
        public EventCollection Events { get; private set; } = new EventCollection();
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public int Month { get; set; } = DateTime.Today.Month;
        public int Year { get; set; } = DateTime.Today.Year;
        public DateTime SelectedDate { get; set; } = DateTime.Today;

        public StudentAttendanceVM()
        {
            // Load is not awaited, so the constructor returns with Events still empty; it is
            // filled later.
            Load();
        }

        async void Load()
        {
            var events = new EventCollection();
            foreach (var attendance in await App.Database.GetStudentAttendanceAllByIdAsync(SessionHelpers.CurrentStudentsID))
            {
                // For example, present in the morning and absent in the afternoon gives "Forenoon:
                // Present, Afternoon: Absent".
                AddEvent(events, attendance.Date, new CalendarEventItem
                {
                    Name = "Attendance",
                    Description = "Forenoon: " + (attendance.ForeNoon ? "Present" : "Absent") + ", Afternoon: " + (attendance.AfterNoon ? "Present" : "Absent")
                });
            }
            foreach (var holiday in await App.Database.GetStudentHolidayAllByIdAsync(SessionHelpers.CurrentStudentsID))
            {
                // Holidays are added after attendance, so on a shared day they come after the
                // attendance item.
                AddEvent(events, holiday.FromDate, new CalendarEventItem { Name = holiday.HolidayName, Description = "Holiday" });
            }
            Events = events;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Events)));
        }

        /// <summary>
        /// Adds an item under its day, keeping the other items of that day.
        /// </summary>
        public static void AddEvent(EventCollection events, DateTime date, CalendarEventItem item)
        {
            // date.Date drops the time, so 09:00 and 14:30 on the same day share a key.
            if (!events.TryGetValue(date.Date, out ICollection items))
            {
                // Each new day gets a List<CalendarEventItem>. Adding below casts to that type, so
                // every value in the collection must have been created here.
                items = new List<CalendarEventItem>();
                events[date.Date] = items;
            }
            ((List<CalendarEventItem>)items).Add(item);
        }
    }
}
