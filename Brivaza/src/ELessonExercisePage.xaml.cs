/*
 * Shows e-lesson exercises as a grouped list whose groups open or close when their header is
 * tapped. The constructor stores the items in a static field and calls ELessonExerciseGroup.Load;
 * each appearance rereads ELessonExerciseGroup.All and rebuilds the display list. Picking an
 * exercise opens its question page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ELessonExercisePage : ContentPage
    {
        ObservableCollection<ELessonExerciseGroup> _allGroups;
        ObservableCollection<ELessonExerciseGroup> _expandedGroups;
        
        public static List<ELessonExerciseItem> eLessonExercises;

        public ELessonExercisePage(List<ELessonExerciseItem> eLessonExerciseItems)
        {
            InitializeComponent();
            // Static, so each new page replaces the list for every instance.
            eLessonExercises = eLessonExerciseItems;
            ELessonExerciseGroup.Load();
            GroupedView.ItemSelected += ListView_ItemSelected;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // don't do anything if we just de-selected the row
            if (e.SelectedItem == null)
            {
                return;
            }
            ELessonExercise selexercise = (ELessonExercise)e.SelectedItem;
            ((ListView)sender).SelectedItem = null;
            await this.Navigation.PushAsync(new ELessonExerciseQAPage(selexercise.Exercise,selexercise.IsAlreadyAttended));

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _allGroups = ELessonExerciseGroup.All;
            UpdateListContent();
        }

        void HeaderTapped(object sender, EventArgs args)
        {

            var group = ((Button)sender).CommandParameter;
            // The index found in the display copies also fits _allGroups, since the copies are
            // built one per group in the same order.
            var index = _expandedGroups.IndexOf((ELessonExerciseGroup)group);

            _allGroups[index].Expanded =
                !_allGroups[index].Expanded;
            UpdateListContent();
        }

        void UpdateListContent()
        {
            // Collapsed groups are copied without exercises, so they show only their header.
            _expandedGroups = new ObservableCollection<ELessonExerciseGroup>();
            foreach (ELessonExerciseGroup group in _allGroups)
            {
                var newGroup = new ELessonExerciseGroup(group.Title, group.Marks, group.Expanded);

                newGroup.PeriodCount = group.Title;
                if (group.Expanded)
                {
                    foreach (ELessonExercise item in group)
                        newGroup.Add(item);
                }

                _expandedGroups.Add(newGroup);
            }
            GroupedView.ItemsSource = _expandedGroups;
        }

    }
}
