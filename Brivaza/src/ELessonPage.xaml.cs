/*
 * Lets the user pick a date, fetches e-lesson sessions for that date and the current student's
 * class and division, shows them in a list and opens a details page for a tapped session. The
 * click handler builds the view-model items that the selection handler later casts and passes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonPage : ContentPage
    {
        Dictionary<string, string> subject = new Dictionary<string, string>();
        Dictionary<string, string> chapter = new Dictionary<string, string>();
        List<SubjectItem> subjectItem = new List<SubjectItem>();
        List<ChapterItem> chapterItem = new List<ChapterItem>();
        public ELessonPage()
        {
            InitializeComponent();

            btnSession.Clicked += BtnSession_Clicked;
            listView.ItemSelected += ListView_ItemSelected;
        }
        async void BtnSession_Clicked(object sender, EventArgs e)
        {
            activityLoader.IsVisible = true;
            // The picked date is sent as yyyy-MM-dd, so a March 5 pick becomes "2024-03-05"-style
            // text regardless of culture.
            WebApiElessonSession resultGetElessonSession = await WebApi.GetElessonSession(startDatePicker.Date.ToString("yyyy-MM-dd"), SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID, "","");
            // A null response, null results or an empty result set all take the else branch and
            // hide the list.
            if (resultGetElessonSession != null && resultGetElessonSession.results != null && resultGetElessonSession.results.Count() > 0)
            {
                listView.ItemsSource = resultGetElessonSession.results.Select(t => new ElessonSessionViewModel()
                {
                    SessionName = t.SessionName,
                    ExerciseCount = "Exercise Count : " + t.ExerciseCount.ToString(),
                    LinkCount = "Link Count : " + t.ExternalLinkCount.ToString(),
                    UploadID = t.UploadID.ToString(),
                    VideoAudioCount = "Video Audio Count : " + t.VideoAudioCount.ToString(),
                    SubjectName = t.SubjectName,
                    StaffName = t.StaffName,
                    ChapterName = t.ChapterName
                }).ToList();
                // The list is sized as 120 per row plus one extra row and 20 padding; for 3
                // sessions that is 100*4 + 20*4 + 20 = 500.
                listView.HeightRequest = (100 * (resultGetElessonSession.results.Count() + 1) + (20 * (resultGetElessonSession.results.Count() + 1) + 20));
                listView.IsVisible = true;
                activityLoader.IsVisible = false;
            }
            else
            {
                activityLoader.IsVisible = false;
                listView.IsVisible = false;
            }
        }
        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises ItemSelected again with a null item, which this
            // check ignores.
            if (e.SelectedItem == null)
                return;
            // The cast holds because ItemsSource is only ever filled with ElessonSessionViewModel
            // items in the click handler.
            var currentItem = (ElessonSessionViewModel)e.SelectedItem;
            ((ListView)sender).SelectedItem = null;
            await Navigation.PushAsync(new ELessonDetailsTabbedPage(currentItem));
            ((ListView)sender).SelectedItem = null;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Hides the loader whenever the page shows again, such as on return from the details
            // page.
            activityLoader.IsVisible = false;
        }

    }
}
