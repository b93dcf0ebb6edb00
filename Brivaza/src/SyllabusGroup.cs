/*
 * Builds an expandable subject list: each head subject becomes a SyllabusGroup header, and
 * non-head subjects become Syllabus rows inside the groups. Load reads
 * SyllabusPage.dbstudentsubjects and replaces the static All collection, so it must run after that
 * list is filled. Setting Expanded raises change notifications for Expanded and StateIcon, so a
 * bound view can refresh its expand icon.
 */
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using Newtonsoft.Json;
using FFImageLoading.Forms;
using System.Collections.ObjectModel;

namespace Brivaza
{
    public class Syllabus
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Period { get; set; }
    }

    public class SyllabusGroup : ObservableCollection<Syllabus>, INotifyPropertyChanged
    {
        public string Title { get; set; }
        /// <summary>
        /// With Title "Math" and subCount 3 this gives "Math - 3 sub-subjects"; at 0 or below it
        /// gives the title alone.
        /// </summary>
        public string TitleWithItemCount => subCount > 0 ? string.Format("{0} - {1} sub-subjects", Title, subCount) : string.Format("{0}", Title);
        public string ShortName { get; set; }

        bool _expanded;
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                // Notifications fire only on a real change; StateIcon is raised too because its
                // value comes from Expanded.
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged(nameof(Expanded));
                    OnPropertyChanged(nameof(StateIcon));
                }
            }
        }

        public string StateIcon => Expanded ? "ic_negative_128.png" : "ic_plus_128.png";

        public bool VisibleIcon => subCount > 0 ? true : false;

        /// <summary>
        /// This is set by callers and is not computed from the group's item count.
        /// </summary>
        public int subCount { get; set; }

        public SyllabusGroup(string title, string shortName, bool expanded = true)
        {
            Title = title;
            ShortName = shortName;
            Expanded = expanded;
        }

        public static ObservableCollection<SyllabusGroup> All { private set; get; }
        /// <summary>
        /// Rebuilds All from SyllabusPage.dbstudentsubjects, which the page calls right after
        /// loading them.
        /// </summary>
        public static void Load()
        {
            var groups = new ObservableCollection<SyllabusGroup>();
            // Each head subject becomes one group that starts collapsed, using its name as Title
            // and its code as ShortName.
            foreach (var headSubject in SyllabusPage.dbstudentsubjects.Where(t => t.IsHeadSubject == true).ToList())
            {
                var group = new SyllabusGroup(headSubject.SubjectName, headSubject.SubjectCode, expanded: false);
                group.subCount = 0;

                // This query does not refer to headSubject, so every group receives the same full
                // set of non-head subjects.
                foreach (var subject in SyllabusPage.dbstudentsubjects.Where(t => t.IsHeadSubject == false).ToList())
                {
                    Syllabus item = new Syllabus();
                    item.Description = subject.SubjectCode;
                    item.Name = subject.SubjectName;
                    // Period carries the subject ID rather than a time value.
                    item.Period = subject.SubjectID;
                    group.Add(item);
                }

                groups.Add(group);
            }
            // All is assigned only after every group is built, replacing the previous collection
            // instance.
            All = groups;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
