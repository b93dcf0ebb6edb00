/*
 * Turns the flat exercise list held by ELessonExercisePage into expandable groups for display.
 * Load groups the questions by exercise ID and makes one ELessonExerciseGroup per exercise, filled
 * with ELessonExercise rows that carry the question, an attended flag and a marks label. The
 * result is published through the static All property, which Clears resets to null.
 * Property-change events let bound views follow a group's expand state and title.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Brivaza
{
    public class ELessonExercise
    {
        public string Question { get; set; }
        public bool IsAlreadyAttended { get; set; }

        public ELessonExerciseItem Exercise { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// The group is itself the collection of its question rows, so a grouped list can bind to it
    /// directly.
    /// </summary>
    public class ELessonExerciseGroup : ObservableCollection<ELessonExercise>, INotifyPropertyChanged
    {
        private bool _expanded;

        public string Title { get; set; }
        public decimal Marks { get; set; }
        /// <summary>
        /// The getter returns Title unchanged; the setter writes Title and raises a change for this
        /// property name only.
        /// </summary>
        public string TitleWithItemCount
        {
            get
            {
                return $"{Title}";
            }
            set
            {
                if (TitleWithItemCount != value)
                {
                    Title = value;
                    OnPropertyChanged("TitleWithItemCount");
                }
            }
        }

        public string ShortName { get; set; }       
        /// <summary>
        /// Raises StateIcon along with Expanded, because StateIcon is computed from Expanded and
        /// would otherwise show a stale icon.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                if (_expanded != value)
                {
                    _expanded = value;
                    OnPropertyChanged("Expanded");
                    OnPropertyChanged("StateIcon");
                }
            }
        }
        public string StateIcon
        {
            get
            {
                if (!Expanded)
                {
                    return "ic_plus_128.png";
                }
                return "ic_negative_128.png";
            }
        }

        public string PeriodCount { get; set; }

        public ELessonExerciseGroup(string title, decimal marks, bool expanded = true)
        {
            Title = title;
            Marks = marks;
            Expanded = expanded;
        }

        public static ObservableCollection<ELessonExerciseGroup> All { get; private set; }

        /// <summary>
        /// Rebuilds All from ELessonExercisePage.eLessonExercises, which the page calls right after
        /// setting them.
        /// </summary>
        public static void Load()
        {
            var groups = new ObservableCollection<ELessonExerciseGroup>();

            // GroupBy keeps the order in which each exercise ID first appears, so groups follow
            // the source order. The first question stands for each exercise.
            var SubHeaderinfo = ELessonExercisePage.eLessonExercises.GroupBy(x => x.ELessonExerciseHeader.ExerciseID, (key, g) => g.First());

            foreach (var group in SubHeaderinfo)
            {
                // Marks sums only the representative question's answer details. Sections start
                // collapsed.
                var section = new ELessonExerciseGroup(group.ELessonExerciseHeader.Title.ToString(), group.ELessonExerciseAnswerDetails.Sum(t => t.MarkObtained).Value, false) { PeriodCount = group.ELessonExerciseHeader.Title };
                var items = ELessonExercisePage.eLessonExercises.Where(t => t.ELessonExerciseHeader.ExerciseID == group.ELessonExerciseHeader.ExerciseID);
                foreach (var question in items.ToList())
                {
                    {
                        ELessonExercise eLessonExercise = new ELessonExercise();
                        // Attended is true when at least one answer detail matches this question's
                        // ID.
                        eLessonExercise.IsAlreadyAttended = question.ELessonExerciseAnswerDetails.Where(t => t.QuestionID == question.QuestionID).Count() > 0 ? true : false;
                        eLessonExercise.Question = question.Question;
                        eLessonExercise.Exercise = question;
                        // Sums the matching marks, so marks of 2 and 3 give "5 marks".
                        eLessonExercise.Description = question.ELessonExerciseAnswerDetails.Where(t => t.QuestionID == question.QuestionID).Sum(t => t.MarkObtained).ToString() + " marks";
                        section.Add(eLessonExercise);
                    }
                }
                groups.Add(section);
            }
            // All is replaced only after every group is built.
            All = groups;
        }
        public static void Clears()
        {
            // Code that reads All after this call must handle null.
            All = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
