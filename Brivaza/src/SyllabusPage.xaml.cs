/*
 * Shows a student's syllabus as a grouped list whose groups expand and collapse when a header is
 * tapped. Each time the page appears it loads the student's subjects for the current session,
 * builds the groups through SyllabusGroup and rebuilds the displayed list. The list holds a copy
 * of every group, filled with items only when that group is expanded.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Transformations;
using FFImageLoading;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyllabusPage : ContentPage
    {
        ObservableCollection<SyllabusGroup> _allGroups;
        ObservableCollection<SyllabusGroup> _expandedGroups;
		/// <summary>
		/// Static, so every instance of the page shares it, and it is overwritten on each
		/// appearance before SyllabusGroup.Load is called.
		/// </summary>
		public static List<StudentSubjects> dbstudentsubjects;
        public SyllabusPage()
        {
            InitializeComponent();
        }
		protected async override void OnAppearing()
		{
			base.OnAppearing();
           
            dbstudentsubjects = await App.Database.GetStudentSubjectAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
            SyllabusGroup.Load();
            _allGroups = SyllabusGroup.All;
            UpdateListContent();
		}
        // when the user taps on the header this method is called
        void HeaderTapped(object sender, EventArgs args)
        {
            var parameter = ((Button)sender).CommandParameter;
            SyllabusGroup tappedGroup = (SyllabusGroup)parameter;
            // The tapped group is a displayed copy, so its index is used on _allGroups. This works
            // because UpdateListContent adds one copy per group, in the same order.
            var index = _expandedGroups.IndexOf(tappedGroup);
            _allGroups[index].Expanded = !_allGroups[index].Expanded;
            UpdateListContent();
        }

        // rebuild the _expandedGroups collection based upon the expanded property
        // of the items in the _allGroups collection
        void UpdateListContent()
        {
            _expandedGroups = new ObservableCollection<SyllabusGroup>();
            foreach (var group in _allGroups)
            {
                var newgroup = new SyllabusGroup(group.Title, group.ShortName, group.Expanded);
                // The copy keeps the source group's item count, since a collapsed copy is left
                // empty.
                newgroup.subCount = group.Count;
                if (@group.Expanded)
                {
                    foreach (Syllabus s in @group)
                    {
                        newgroup.Add(s);
                    }
                }
                _expandedGroups.Add(newgroup);
            }
            // A new collection is assigned each time, so the whole list is redrawn on every tap.
            GroupedView.ItemsSource = _expandedGroups;
        }
    }
}
