/*
 * Shows one e-lesson exercise question and sends the student's answer to the server. The
 * constructor reads the header Type and reveals one of four sections: multiple choice,
 * descriptive, true/false or match the following. It fills that section from the item and, for an
 * already attended multiple-choice or descriptive question, restores the last saved answer.
 * Radio-button handlers store the picked option in mcqvalue or tfvalue. The three submit handlers
 * wired in the constructor read those fields or the answer text, call the matching WebApi save
 * method and report the marks returned. The match-the-following section is only displayed, with
 * its answer column shuffled by randomize.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonExerciseQAPage : ContentPage
    {
        /// <summary>
        /// AnswerID of the multiple-choice option last reported by a radio-button handler; 0 means
        /// nothing picked, and BtnMcqSubmit_Clicked refuses to send anything while it is not
        /// positive.
        /// </summary>
        private long mcqvalue = 0;
        /// <summary>
        /// Value parsed from the ClassId of the true/false button last reported; 0 means nothing
        /// picked, and BtnTfSubmit_Clicked maps 1 to true and any other positive value to false.
        /// </summary>
        private long tfvalue = 0;
        /// <summary>
        /// Replaced by the constructor argument, so the submit handlers take ExerciseID and
        /// QuestionID from the question this page was opened with.
        /// </summary>
        ELessonExerciseItem eLessonExerciseItem = new ELessonExerciseItem();
        /// <summary>
        /// IsAlreadyAttended only affects the multiple-choice and descriptive sections; true/false
        /// and match-the-following look the same either way.
        /// </summary>
        public ELessonExerciseQAPage(ELessonExerciseItem eLesson, Boolean IsAlreadyAttended)
        {
            InitializeComponent();
            eLessonExerciseItem = eLesson;
            btnMcqSubmit.Clicked += BtnMcqSubmit_Clicked;
            btnTfSubmit.Clicked += BtnTfSubmit_Clicked;
            btnDescriptiveSubmit.Clicked += BtnDescriptiveSubmit_Clicked;
            // All four sections start hidden, so at most one is shown; a Type outside 1 to 4
            // leaves the page with no question section at all.
            MCQ.IsVisible = false;
            Description.IsVisible = false;
            TrueOrFalse.IsVisible = false;
            MTF.IsVisible = false;
            // Latest saved answer for this question, or null if the student never answered it;
            // the MCQ and descriptive sections use it.
            var latestAnswer = eLesson.ELessonExerciseAnswerDetails.Where(t => t.QuestionID == eLesson.QuestionID).LastOrDefault();
            if (eLesson.ELessonExerciseHeader.Type == 1)
            {
                MCQ.IsVisible = true;
                McqQuestion.Text = eLesson.Question;
                int count = eLesson.ELessonOptionDetails.Count();
                // Each option slot is filled only when the list is long enough, so with three
                // options mcq4 to mcq6 are left untouched.
                if (count >= 1)
                {
                    mcq1.Content = eLesson.ELessonOptionDetails[0].Options;
                    // ClassId carries the option's AnswerID as text; the radio-button handlers
                    // parse it back into mcqvalue, which is what SaveMcqAnswer receives.
                    mcq1.ClassId = eLesson.ELessonOptionDetails[0].AnswerID.ToString();
                    mcq1.IsVisible = true;
                    // Colouring and pre-checking only happen when the question was attended and a
                    // saved answer for this QuestionID exists.
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[0].AnswerID)
                        {
                            mcq1.TextColor = Color.Red;
                            // Checking the radio button raises OnRadioButtonCheckedChanged1, so
                            // mcqvalue then holds the AnswerID the student picked earlier.
                            mcq1.IsChecked = true;
                        }
                        // Runs after the red check, so green wins: a correct earlier pick shows
                        // green, a wrong pick shows red next to a green correct option. Example:
                        // saved AnswerID matches option 2 and option 3 has IsAnswer, so mcq2 is
                        // red and checked and mcq3 is green.
                        if (eLesson.ELessonOptionDetails[0].IsAnswer)
                        {
                            mcq1.TextColor = Color.Green;
                        }
                    }
                }
                if (count >= 2)
                {
                    mcq2.Content = eLesson.ELessonOptionDetails[1].Options;
                    mcq2.ClassId = eLesson.ELessonOptionDetails[1].AnswerID.ToString();
                    mcq2.IsVisible = true;
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[1].AnswerID)
                        {
                            mcq2.TextColor = Color.Red;
                            mcq2.IsChecked = true;
                        }
                        if (eLesson.ELessonOptionDetails[1].IsAnswer)
                        {
                            mcq2.TextColor = Color.Green;
                        }
                    }
                }
                if (count >= 3)
                {
                    mcq3.Content = eLesson.ELessonOptionDetails[2].Options;
                    mcq3.ClassId = eLesson.ELessonOptionDetails[2].AnswerID.ToString();
                    mcq3.IsVisible = true;
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[2].AnswerID)
                        {
                            mcq3.TextColor = Color.Red;
                            mcq3.IsChecked = true;
                        }
                        if (eLesson.ELessonOptionDetails[2].IsAnswer)
                        {
                            mcq3.TextColor = Color.Green;
                        }
                    }
                }
                if (count >= 4)
                {
                    mcq4.Content = eLesson.ELessonOptionDetails[3].Options;
                    mcq4.ClassId = eLesson.ELessonOptionDetails[3].AnswerID.ToString();
                    mcq4.IsVisible = true;
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[3].AnswerID)
                        {
                            mcq4.TextColor = Color.Red;
                            mcq4.IsChecked = true;
                        }
                        if (eLesson.ELessonOptionDetails[3].IsAnswer)
                        {
                            mcq4.TextColor = Color.Green;
                        }
                    }
                }
                if (count >= 5)
                {
                    mcq5.Content = eLesson.ELessonOptionDetails[4].Options;
                    mcq5.ClassId = eLesson.ELessonOptionDetails[4].AnswerID.ToString();
                    mcq5.IsVisible = true;
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[4].AnswerID)
                        {
                            mcq5.TextColor = Color.Red;
                            mcq5.IsChecked = true;
                        }
                        if (eLesson.ELessonOptionDetails[4].IsAnswer)
                        {
                            mcq5.TextColor = Color.Green;
                        }
                    }
                }
                // Six is the most options shown; a seventh entry in ELessonOptionDetails gets no
                // radio button and cannot be chosen.
                if (count >= 6)
                {
                    mcq6.Content = eLesson.ELessonOptionDetails[5].Options;
                    mcq6.ClassId = eLesson.ELessonOptionDetails[5].AnswerID.ToString();
                    mcq6.IsVisible = true;
                    if (IsAlreadyAttended && latestAnswer != null)
                    {
                        if (latestAnswer.AnswerID != null && latestAnswer.AnswerID == eLesson.ELessonOptionDetails[5].AnswerID)
                        {
                            mcq6.TextColor = Color.Red;
                            mcq6.IsChecked = true;
                        }
                        if (eLesson.ELessonOptionDetails[5].IsAnswer)
                        {
                            mcq6.TextColor = Color.Green;
                        }
                    }
                }
            }
            else if (eLesson.ELessonExerciseHeader.Type == 2)
            {
                Description.IsVisible = true;
                DescriptiveQuestion.Text = eLesson.Question;
                // Without a prior attempt the text box keeps whatever the XAML gives it; with one
                // but no saved row, latestAnswer is null and the text becomes null.
                if (IsAlreadyAttended)
                {
                    // Shows the student's latest DescriptiveAnswer to this question when it was
                    // attended before.
                    txtAnswer.Text = latestAnswer?.DescriptiveAnswer;
                }
            }
            else if (eLesson.ELessonExerciseHeader.Type == 3)
            {
                // Only the question text is set here; the two true/false buttons and their ClassId
                // values come from the XAML, and no earlier answer is restored.
                TrueOrFalse.IsVisible = true;
                TfQuestion.Text = eLesson.Question;
            }
            else if (eLesson.ELessonExerciseHeader.Type == 4)
            {
                MTF.IsVisible = true;
                MTFQuestion.Text = eLesson.Question;
                int count = eLesson.ELessonMatchFollowDetails.Count();
                // IDs of the match items in list order; this array is what gets shuffled, while
                // the question column keeps the original order.
                long[] arr = eLesson.ELessonMatchFollowDetails.Select(t => t.ID).ToArray();
                int n = arr.Length;
                // Shuffles the IDs so the answer column is out of step with the question column.
                // Example: IDs [10, 20, 30] may become [30, 10, 20], so row 1 shows the question
                // of item 10 beside the answer of item 30.
                arr = randomize(arr, n);
                if (count >= 1)
                {
                    // As with the options, at most six match rows are shown.
                    mtfq1.Text = eLesson.ELessonMatchFollowDetails[0].Question;
                    mtfq1id.ClassId = eLesson.ELessonMatchFollowDetails[0].ID.ToString();
                    mtfq1.IsVisible = true;
                    mtfq1id.IsVisible = true;
                    mtfa1.IsVisible = true;
                    mtfa1id.IsVisible = true;
                    // Finds the item whose ID sits in this shuffled slot and shows its
                    // CorrectAnswer; mtfa1id keeps that ID in ClassId while mtfq1id keeps the
                    // question's own ID, so each shown text stays tied to its source item.
                    mtfa1.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[0]).FirstOrDefault().CorrectAnswer;
                    mtfa1id.ClassId = arr[0].ToString();
                }
                if (count >= 2)
                {
                    mtfq2.Text = eLesson.ELessonMatchFollowDetails[1].Question;
                    mtfq2id.ClassId = eLesson.ELessonMatchFollowDetails[1].ID.ToString();
                    mtfq2.IsVisible = true;
                    mtfq2id.IsVisible = true;
                    mtfa2.IsVisible = true;
                    mtfa2id.IsVisible = true;
                    mtfa2.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[1]).FirstOrDefault().CorrectAnswer;
                    mtfa2id.ClassId = arr[1].ToString();
                }
                if (count >= 3)
                {
                    mtfq3.Text = eLesson.ELessonMatchFollowDetails[2].Question;
                    mtfq3id.ClassId = eLesson.ELessonMatchFollowDetails[2].ID.ToString();
                    mtfq3.IsVisible = true;
                    mtfq3id.IsVisible = true;
                    mtfa3.IsVisible = true;
                    mtfa3id.IsVisible = true;
                    mtfa3.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[2]).FirstOrDefault().CorrectAnswer;
                    mtfa3id.ClassId = arr[2].ToString();
                }
                if (count >= 4)
                {
                    mtfq4.Text = eLesson.ELessonMatchFollowDetails[3].Question;
                    mtfq4id.ClassId = eLesson.ELessonMatchFollowDetails[3].ID.ToString();
                    mtfq4.IsVisible = true;
                    mtfq4id.IsVisible = true;
                    mtfa4.IsVisible = true;
                    mtfa4id.IsVisible = true;
                    mtfa4.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[3]).FirstOrDefault().CorrectAnswer;
                    mtfa4id.ClassId = arr[3].ToString();
                }
                if (count >= 5)
                {
                    mtfq5.Text = eLesson.ELessonMatchFollowDetails[4].Question;
                    mtfq5id.ClassId = eLesson.ELessonMatchFollowDetails[4].ID.ToString();
                    mtfq5.IsVisible = true;
                    mtfq5id.IsVisible = true;
                    mtfa5.IsVisible = true;
                    mtfa5id.IsVisible = true;
                    mtfa5.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[4]).FirstOrDefault().CorrectAnswer;
                    mtfa5id.ClassId = arr[4].ToString();
                }
                if (count >= 6)
                {
                    mtfq6.Text = eLesson.ELessonMatchFollowDetails[5].Question;
                    mtfq6id.ClassId = eLesson.ELessonMatchFollowDetails[5].ID.ToString();
                    mtfq6.IsVisible = true;
                    mtfq6id.IsVisible = true;
                    mtfa6.IsVisible = true;
                    mtfa6id.IsVisible = true;
                    mtfa6.Text = eLesson.ELessonMatchFollowDetails.Where(t => t.ID == arr[5]).FirstOrDefault().CorrectAnswer;
                    mtfa6id.ClassId = arr[5].ToString();
                }

            }
        }
        /// <summary>
        /// Fisher–Yates shuffle of the first n elements, done in place on the array passed in,
        /// which is also returned. Each position i from n-1 down to 1 swaps with a random index in
        /// 0..i. For n = 3: i = 2 picks j from 0 to 2, then i = 1 picks j from 0 to 1. With n of 0
        /// or 1 the loop never runs and the order is unchanged.
        /// </summary>
        private static long[] randomize(long[] arr,
                                 int n)
        {
            // Random is created without a seed, so the order differs between page openings.
            Random r = new Random();

            // Start from the last element
            // and swap one by one.
            for (int i = n - 1; i > 0; i--)
            {

                // Pick a random index
                // from 0 to i
                int j = r.Next(0, i + 1);

                // Swap arr[i] with the
                // element at random index
                long temp = arr[i];
                arr[i] = arr[j];
                arr[j] = temp;
            }
            return arr;
        }
        /// <summary>
        /// Sends the typed answer once it passes the empty check, then shows the marks returned or
        /// an error message.
        /// </summary>
        async void BtnDescriptiveSubmit_Clicked(object sender, EventArgs e)
        {
            // Null, empty or whitespace-only text is rejected here, before the loader is shown or
            // any call is made.
            if(txtAnswer.Text != null && txtAnswer.Text.Trim() != "")
            {
                activityLoader.IsVisible = true;
                // Sends the trimmed text with the current student, exercise and question IDs.
                var result = await WebApi.SaveDescriptiveAnswer(SessionHelpers.CurrentStudentsID, eLessonExerciseItem.ELessonExerciseHeader.ExerciseID, eLessonExerciseItem.QuestionID, txtAnswer.Text.Trim(), "");
                // A null response or a null results list counts as failure; in both outcomes the
                // loader is hidden before the alert.
                if(result != null && result.results != null)
                {
                    activityLoader.IsVisible = false;
                    // Marks stay 0 when the last result has no MarkObtained, so the alert then
                    // reads "You got 0 marks."
                    decimal? marks = 0;
                    if(result.results.LastOrDefault().MarkObtained != null)
                    {
                        marks = result.results.LastOrDefault().MarkObtained;
                    }
                    await DisplayAlert("Saved Successfully", "You got " + marks + " marks.", "Okay");
                    // Hiding the button stops a second submission from this page after a success;
                    // after a failure the button stays so the student can retry.
                    btnDescriptiveSubmit.IsVisible = false;
                }
                else
                {
                    activityLoader.IsVisible = false;
                    await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay"); 
                }
            }
            else
            {
                await DisplayAlert("Not Selected", "Please enter answer", "Okay");
            }
        }

        /// <summary>
        /// Follows the same flow as the descriptive submit, but the answer is the true/false choice
        /// held in tfvalue.
        /// </summary>
        async void BtnTfSubmit_Clicked(object sender, EventArgs e)
        {
            if (tfvalue > 0)
            {
                activityLoader.IsVisible = true;
                // tfvalue 1 is sent as true; any other positive value, such as 2, is sent as
                // false.
                var result = await WebApi.SaveTfAnswer(SessionHelpers.CurrentStudentsID, eLessonExerciseItem.ELessonExerciseHeader.ExerciseID, eLessonExerciseItem.QuestionID, tfvalue == 1? true : false,"");
                if (result != null && result.results != null)
                {
                    activityLoader.IsVisible = false;
                    decimal? marks = 0;
                    if (result.results.LastOrDefault().MarkObtained != null)
                    {
                        marks = result.results.LastOrDefault().MarkObtained;
                    }
                    await DisplayAlert("Saved Successfully", "You got " + marks + " marks.", "Okay");
                    btnTfSubmit.IsVisible = false;
                }
                else
                {
                    activityLoader.IsVisible = false;
                    await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
                }
            }
            else
            {
                await DisplayAlert("Not Selected", "Please select an option", "Okay");
            }
        }

        /// <summary>
        /// Follows the same flow as the other submits, sending the AnswerID held in mcqvalue.
        /// </summary>
        async void BtnMcqSubmit_Clicked(object sender, EventArgs e)
        {
            // An AnswerID of 0 or below counts as nothing selected, as does a ClassId that was
            // never set, since Convert.ToInt64 of a null string gives 0.
            if(mcqvalue > 0)
            {
                activityLoader.IsVisible = true;
                var result = await WebApi.SaveMcqAnswer(SessionHelpers.CurrentStudentsID, eLessonExerciseItem.ELessonExerciseHeader.ExerciseID, eLessonExerciseItem.QuestionID, mcqvalue,"");
                if (result != null && result.results != null)
                {
                    activityLoader.IsVisible = false;
                    decimal? marks = 0;
                    if(result.results.LastOrDefault().MarkObtained != null)
                    {
                        marks = result.results.LastOrDefault().MarkObtained;
                    }
                    await DisplayAlert("Saved Successfully", "You got "+ marks + " marks.", "Okay");
                    // As with the other submits, the button is hidden only after a successful
                    // save.
                    btnMcqSubmit.IsVisible = false;
                }
                else
                {
                    activityLoader.IsVisible = false;
                    await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
                }
            }
            else
            {
                await DisplayAlert("Not Selected", "Please select an option", "Okay");
            }
        }

        /// <summary>
        /// Used by the multiple-choice buttons and also raised when the constructor checks a
        /// button, which is how a restored answer reaches mcqvalue. It stores the sender's ClassId
        /// without reading e.Value, so the last event raised decides mcqvalue.
        /// </summary>
        void OnRadioButtonCheckedChanged1(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        /// <summary>
        /// Same as OnRadioButtonCheckedChanged1; each of the six option buttons writes the same
        /// mcqvalue field.
        /// </summary>
        void OnRadioButtonCheckedChanged2(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        void OnRadioButtonCheckedChanged3(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        void OnRadioButtonCheckedChanged4(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        void OnRadioButtonCheckedChanged5(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        void OnRadioButtonCheckedChanged6(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            mcqvalue = Convert.ToInt64(rButton.ClassId);
        }

        /// <summary>
        /// Stores the ClassId set on the true/false button in the XAML into tfvalue, again without
        /// reading e.Value.
        /// </summary>
        void OnRadioButtonCheckedChangedTf1(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            tfvalue = Convert.ToInt64(rButton.ClassId);
        }
        /// <summary>
        /// Same as OnRadioButtonCheckedChangedTf1 for the second true/false button.
        /// </summary>
        void OnRadioButtonCheckedChangedTf2(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rButton = (RadioButton)sender;
            tfvalue = Convert.ToInt64(rButton.ClassId);
        }
    }
}
