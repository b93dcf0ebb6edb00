/*
 * Shows one e-lesson as tabs: each time the page appears it fetches the lesson for the current
 * student and, on a successful reply, builds four child pages from the parts of that reply.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Brivaza.ELessonPageBase;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonDetailsTabbedPage : TabbedPage
    {
        /// <summary>
        /// The constructor overwrites this initial instance with the lesson passed in.
        /// </summary>
        private ElessonSessionViewModel elesson = new ElessonSessionViewModel();
        public ELessonDetailsTabbedPage(ElessonSessionViewModel elessonSessionViewModel)
        {
            InitializeComponent();
            elesson = elessonSessionViewModel;
        }

        /// <summary>
        /// Runs on every appearance, so the fetch repeats each time the page is shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var result =await WebApi.GetElesson(elesson.UploadID, SessionHelpers.CurrentStudentsID, "");
            // On a null or unsuccessful reply nothing is added, and the page stays without tabs
            // until a later appearance succeeds.
            if (result!=null && result.results!=null && result.success) {
                // With four tabs already present no tabs are added; any other count, including
                // zero on first show, adds all four again.
                if (Children.Count()!=4)
                {
                    var videoPage = new ELessonVideoPage(result.results.UploadMaterialItem)
                    { IconImageSource = "ic_home.png", Title = "Videos" };
                    Children.Add(videoPage);
                    var linkPage = new ELessonLinkPage(result.results.ELessonLinkItem)
                    { IconImageSource = "ic_profile.png", Title = "Links" };
                    Children.Add(linkPage);
                    var exercisePage = new ELessonExercisePage(result.results.ELessonExerciseItem)
                    { IconImageSource = "baseline_question_answer_white_18.png", Title = "Exercise" };
                    Children.Add(exercisePage);
                    var commentPage = new ELessonCommentPage(result.results.ELessonCommentItem)
                    { IconImageSource = "ic_notification.png", Title = "Comments" };
                    Children.Add(commentPage);
                }
            }
        }
    }
}
