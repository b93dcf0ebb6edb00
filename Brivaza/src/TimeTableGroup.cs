/*
 * TimeTable is one period row, and TimeTableGroup is a day holding those rows. The group has a
 * title that shows the period count and a plus or minus icon that follows Expanded. All builds
 * every group again from TimeTablePage.dbstudenttimetable each time it is read. Expanded state
 * therefore lives only in the instances a caller keeps.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Brivaza
{
    public class TimeTable
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Period { get; set; }
    }

    /// <summary>
    /// One day of the timetable, on the pattern of SyllabusGroup.
    /// </summary>
    public class TimeTableGroup : ObservableCollection<TimeTable>, INotifyPropertyChanged
    {
        public string Title { get; set; }
        /// <summary>
        /// For example, Monday with 6 periods shows "Monday - 6 periods"; with 0 periods it shows
        /// only "Monday".
        /// </summary>
        public string TitleWithItemCount => PeriodCount > 0 ? string.Format("{0} - {1} periods", Title, PeriodCount) : string.Format("{0}", Title);
        public string ShortName { get; set; }

        bool _expanded;
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                // Raises both notifications only on a real change. StateIcon is computed, so it
                // needs its own notification.
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(nameof(Expanded));
                    OnPropertyChanged(nameof(StateIcon));
                }
            }
        }

        public string StateIcon => Expanded ? "ic_negative_128.png" : "ic_plus_128.png";

        /// <summary>
        /// All sets this from Count after filling the group; rows added later do not update it.
        /// </summary>
        public int PeriodCount { get; set; }

        public TimeTableGroup(string title, string shortName, bool expanded = true)
        {
            Title = title;
            ShortName = shortName;
            // Set through the property, but no handler can be attached yet during construction.
            Expanded = expanded;
        }

        /// <summary>
        /// Built on each use from TimeTablePage.dbstudenttimetable, one group a day in stored order.
        /// </summary>
        public static ObservableCollection<TimeTableGroup> All
        {
            get
            {
                var groups = new ObservableCollection<TimeTableGroup>();
                // GroupBy keeps the order in which days first appear, and the order of periods
                // within each day.
                foreach (var day in TimeTablePage.dbstudenttimetable.GroupBy(t => t.DayType))
                {
                    // Every group starts collapsed.
                    var group = new TimeTableGroup(day.Key, "", expanded: false);
                    // Staff name goes to Name and subject to Description.
                    foreach (var period in day)
                        group.Add(new TimeTable { Period = period.Period, Description = period.Subject, Name = period.StaffName });
                    group.PeriodCount = group.Count;
                    groups.Add(group);
                }
                return groups;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this class's own event, which carries Expanded and StateIcon changes.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
