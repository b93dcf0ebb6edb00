// Stand-in for Xamarin.Plugin.Calendar (no registry serves it): a calendar that shows its month,
// a date picker for the selected day, and that day's events through EventTemplate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.Plugin.Calendar.Models
{
    public class EventCollection : Dictionary<DateTime, ICollection>
    {
    }
}

namespace Xamarin.Plugin.Calendar.Controls
{
    using Xamarin.Plugin.Calendar.Models;

    public class Calendar : ContentView
    {
        public static readonly BindableProperty EventsProperty = Create(nameof(Events), typeof(EventCollection));
        public static readonly BindableProperty CultureProperty = Create(nameof(Culture), typeof(CultureInfo), CultureInfo.InvariantCulture);
        public static readonly BindableProperty MonthProperty = Create(nameof(Month), typeof(int), DateTime.Today.Month);
        public static readonly BindableProperty YearProperty = Create(nameof(Year), typeof(int), DateTime.Today.Year);
        public static readonly BindableProperty SelectedDateProperty = Create(nameof(SelectedDate), typeof(DateTime), DateTime.Today, BindingMode.TwoWay);
        public static readonly BindableProperty EventTemplateProperty = Create(nameof(EventTemplate), typeof(DataTemplate));

        static BindableProperty Create(string name, Type type, object defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, type, typeof(Calendar), defaultValue, mode,
                propertyChanged: (bindable, oldValue, newValue) => ((Calendar)bindable).Refresh());

        readonly Label monthLabel = new Label();
        readonly DatePicker dayPicker = new DatePicker();
        readonly StackLayout eventsLayout = new StackLayout();

        public Calendar()
        {
            dayPicker.DateSelected += (sender, e) => SelectedDate = e.NewDate;
            Content = new StackLayout { Children = { monthLabel, dayPicker, eventsLayout } };
            Refresh();
        }

        public EventCollection Events { get => (EventCollection)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }
        public CultureInfo Culture { get => (CultureInfo)GetValue(CultureProperty); set => SetValue(CultureProperty, value); }
        public int Month { get => (int)GetValue(MonthProperty); set => SetValue(MonthProperty, value); }
        public int Year { get => (int)GetValue(YearProperty); set => SetValue(YearProperty, value); }
        public DateTime SelectedDate { get => (DateTime)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public DataTemplate EventTemplate { get => (DataTemplate)GetValue(EventTemplateProperty); set => SetValue(EventTemplateProperty, value); }

        void Refresh()
        {
            if (eventsLayout == null)
                return;
            var culture = Culture ?? CultureInfo.InvariantCulture;
            var month = new DateTime(Year, Math.Min(Math.Max(Month, 1), 12), 1);
            var daysWithEvents = new List<string>();
            if (Events != null)
                foreach (var day in Events)
                    if (day.Key.Year == month.Year && day.Key.Month == month.Month && day.Value.Count > 0)
                        daysWithEvents.Add(day.Key.Day.ToString());
            // The month is shown as one label line naming the days that have events. The plugin
            // instead draws a grid of the month's days and marks the days that have events.
            monthLabel.Text = month.ToString("MMMM yyyy", culture) + (daysWithEvents.Count > 0 ? ", events on " + string.Join(", ", daysWithEvents) : "");
            dayPicker.Date = SelectedDate;
            BindableLayout.SetItemTemplate(eventsLayout, EventTemplate);
            BindableLayout.SetItemsSource(eventsLayout,
                Events != null && Events.TryGetValue(SelectedDate.Date, out var items) ? items : null);
        }
    }
}
