/*
 * Loads the current student's timetable details into a shared static list, then shows
 * TimeTableGroup.All as collapsible groups. Each header tap flips one group's Expanded flag and
 * rebuilds the displayed list from scratch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeTablePage : ContentPage
    {
        public static List<StudentTimeTableDetails> dbstudenttimetable;
        private ObservableCollection<TimeTableGroup> _allGroups;
        private ObservableCollection<TimeTableGroup> _expandedGroups;
        public TimeTablePage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            dbstudenttimetable = await App.Database.GetStudentTimeTableDetailsAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
            _allGroups = TimeTableGroup.All;
            UpdateListContent();
        }

        void HeaderTapped(object sender, EventArgs args)
        {
            // The index found among the displayed copies also fits _allGroups, because
            // UpdateListContent adds one copy per group in the same order.
            int atIndex = _expandedGroups.IndexOf((TimeTableGroup)((Button)sender).CommandParameter);

            // Toggling the source group rather than its copy keeps the expanded state across
            // rebuilds.
            _allGroups[atIndex].Expanded = !_allGroups[atIndex].Expanded;

            UpdateListContent();
        }

        private void UpdateListContent()
        {
            _expandedGroups = new ObservableCollection<TimeTableGroup>();
            foreach (TimeTableGroup group in _allGroups)
            {
                var newGroup = new TimeTableGroup(group.Title, group.ShortName, group.Expanded);
                // Taken from the source so a collapsed, empty copy still carries its period count.
                newGroup.PeriodCount = group.Count;
                if (group.Expanded)
                {
                    foreach (TimeTable timetable in @group)
                        newGroup.Add(timetable);
                }
                _expandedGroups.Add(newGroup);
            }
            // Assigning a new collection each time replaces the view's items wholesale.
            GroupedView.ItemsSource = _expandedGroups;
        }
    }
}
