/*
 * Shows report options for the session's current student and produces PDF exam reports.
 * OnAppearing fetches exam settings from the web API and fills id-to-name dictionaries for terms,
 * exam categories and exams, which feed the pickers of four report sections (CA, Tw, Final, Gb).
 * Picker handlers turn a selected index back into an id with ElementAt on the dictionary behind
 * that picker, and store the id in a per-section text element such as ca_termid. In the CA and Gb
 * sections, changing the term or the category refilters the exam list from examDetails and clears
 * the chosen exam. Each report button gets storage permission, checks that its section's ids are
 * filled, asks GlobalFunctions.GenerateExamCrystalReport for the report, and passes a non-null
 * result to CGlobal.LoadAndDisplayPDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace Brivaza
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ExamReportPage : global::Xamarin.Forms.ContentPage
    {


        /// <summary>
        /// Id-to-name maps for terms. OnAppearing points termTw and termGb at the same instance as
        /// term, so all three hold the same entries, and a Clear on any one of them empties the
        /// others.
        /// </summary>
        Dictionary<string, string> term = new Dictionary<string, string>();
        Dictionary<string, string> termTw = new Dictionary<string, string>();
        Dictionary<string, string> termGb = new Dictionary<string, string>();
        /// <summary>
        /// Category maps work like the term maps: after OnAppearing, categoryTw, categoryFinal and
        /// categoryGb all refer to the category instance.
        /// </summary>
        Dictionary<string, string> category = new Dictionary<string, string>();
        Dictionary<string, string> categoryTw = new Dictionary<string, string>();
        Dictionary<string, string> categoryFinal = new Dictionary<string, string>();
        Dictionary<string, string> categoryGb = new Dictionary<string, string>();
        /// <summary>
        /// The CA pickers rebuild exam and the Gb pickers rebuild examGb. examGb is a separate
        /// copy, so filtering one section leaves the other section's list alone.
        /// </summary>
        Dictionary<string, string> exam = new Dictionary<string, string>();
        Dictionary<string, string> examGb = new Dictionary<string, string>();



        /// <summary>
        /// Raw rows from the last successful settings call. Every exam refilter reads examDetails,
        /// so it must stay intact while exam and examGb are cleared and rebuilt.
        /// </summary>
        List<TermDetailsItem> termDetails = new List<TermDetailsItem>();
        List<ExamCategoryItem> examCategories = new List<ExamCategoryItem>();
        List<ExamDetailsItem> examDetails = new List<ExamDetailsItem>();

        public ExamReportPage()
        {
            InitializeComponent();


            // Each button handler runs its own storage-permission check before it generates a
            // report.
            btnCAReport.Clicked += BtnCAReport_Clicked;
            btnTwReport.Clicked += BtnTwReport_Clicked;
            btnFinalReport.Clicked += BtnFinalReport_Clicked;
            btnGbReport.Clicked += BtnGbReport_Clicked;


        }



        /// <summary>
        /// Runs on every appearance, so each visit fetches the settings again and rebuilds the
        /// dictionaries from scratch. The loader is shown first and hidden on each branch once the
        /// response has been handled.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            activityLoader.IsVisible = true;

            Students student = await App.Database.GetStudentByIdAsync(SessionHelpers.CurrentStudentsID);
            lblStudentName.Text = student.Name;
            lblStudentClass.Text = student.Class + " " + student.Division;

            var examSettings = await WebApi.GetExamSettings("");

            // A null response, a false success flag or null results leaves the pickers as they
            // were and only hides the loader.
            if (examSettings != null)
            {
                if (examSettings.results != null && examSettings.success == true)
                {
                    if (examSettings.results.TermDetails != null && examSettings.results.TermDetails.Count() > 0)
                    {
                        // Needed when the page appears again. After the first load these three
                        // names refer to one instance, so all three calls empty the same
                        // dictionary.
                        term.Clear();
                        termTw.Clear();
                        termGb.Clear();

                        termDetails = examSettings.results.TermDetails.ToList();

                        // Duplicate TermIDs keep the first name seen. For example, rows (T1,
                        // First), (T1, Again), (T2, Second) give {T1: First, T2: Second}, so the
                        // picker lists two names.
                        termDetails.ForEach(x =>
                        {
                            if (!term.ContainsKey(x.TermID))
                            {
                                term.Add(x.TermID, x.TermName);
                            }
                        });

                        // Reference assignment, not a copy. The Tw and Gb term pickers index into
                        // the same dictionary as the CA picker.
                        termTw = term;
                        termGb = term;


                        // Values come out in the same order the dictionary enumerates its pairs.
                        // That is what lets ElementAt(selectedIndex) in the picker handlers
                        // recover the matching key.
                        pickerCATerm.ItemsSource = term.Values.ToArray();
                        pickerTwTerm.ItemsSource = termTw.Values.ToArray();
                        pickerGbTerm.ItemsSource = termGb.Values.ToArray();
                    }


                    if (examSettings.results.ExamCategories != null && examSettings.results.ExamCategories.Count() > 0)
                    {
                        category.Clear();
                        categoryFinal.Clear();
                        categoryGb.Clear();
                        categoryTw.Clear();


                        examCategories = examSettings.results.ExamCategories;

                        // Repeated ExamCategoryIDs keep the first name, as with terms.
                        examCategories.ForEach(x =>
                        {
                            if (!category.ContainsKey(x.ExamCategoryID))
                            {
                                category.Add(x.ExamCategoryID, x.ExamCategoryName);
                            }
                        });

                        // All three section maps become the category instance itself, so the four
                        // category pickers share one source.
                        categoryFinal = category;
                        categoryGb = category;
                        categoryTw = category;

                        if (category != null)
                        {
                            pickerCAExamCategory.ItemsSource = category.Values.ToArray();
                            pickerTwExamCategory.ItemsSource = categoryTw.Values.ToArray();
                            pickerFinalExamCategory.ItemsSource = categoryFinal.Values.ToArray();
                            pickerGbExamCategory.ItemsSource = categoryGb.Values.ToArray();
                        }


                    }

                    // The first exam list is unfiltered: every distinct ExamID across all terms
                    // and categories. It stays that way until a CA or Gb term or category pick
                    // narrows it.
                    if (examSettings.results.ExamDetails != null && examSettings.results.ExamDetails.Count() > 0)
                    {
                        exam.Clear();
                        examGb.Clear();


                        examDetails = examSettings.results.ExamDetails;

                        examDetails.ForEach(x =>
                        {
                            if (!exam.ContainsKey(x.ExamID))
                            {
                                exam.Add(x.ExamID, x.ExamName);
                            }
                        });

                        // The copy constructor gives examGb its own entries, unlike the term and
                        // category aliases, because the CA and Gb handlers clear and refill these
                        // two maps independently.
                        examGb = new Dictionary<string, string>(exam);

                        if (exam != null)
                        {
                            pickerCAExam.ItemsSource = exam.Values.ToArray();
                            pickerGbExam.ItemsSource = examGb.Values.ToArray();
                        }

                    }

                    activityLoader.IsVisible = false;
                }
                else
                {
                    activityLoader.IsVisible = false;
                }
            }
            else
            {
                activityLoader.IsVisible = false;
            }


        }


        /// <summary>
        /// Stores the chosen term id, then rebuilds exam from the rows that match both this term
        /// and the category id in ca_examcategoryid. For example, term T2 with category C1 keeps
        /// rows whose TermID is T2 and whose ExamCategoryID is C1, with repeated ExamIDs dropped.
        /// </summary>
        void OnPickerCATermSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                // The index maps to the right key because the picker's items came from term.Values
                // in this same order.
                ca_termid.Text = term.ElementAt(selectedIndex).Key;

                if (examDetails != null && examDetails.Count() > 0)
                {
                    exam.Clear();

                    // Until a category is picked, only rows whose ExamCategoryID equals the
                    // element's current text can match.
                    examDetails.Where(t => t.ExamCategoryID == ca_examcategoryid.Text && t.TermID == ca_termid.Text).ToList().ForEach(x =>
                    {
                        if (!exam.ContainsKey(x.ExamID))
                        {
                            exam.Add(x.ExamID, x.ExamName);
                        }
                    });

                    pickerCAExam.ItemsSource = exam.Values.ToArray();
                }

            }

            // The exam id and selection are cleared even when the index is -1, so a report cannot
            // go out with an exam picked under the previous filter. The exam handler ignores the
            // resulting -1.
            ca_examid.Text = "";
            pickerCAExam.SelectedIndex = -1;
        }

        /// <summary>
        /// Mirrors the term handler. The same two-field filter runs whichever of term or category
        /// changes last, so the user can pick them in either order.
        /// </summary>
        void OnPickerCAExamCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                ca_examcategoryid.Text = category.ElementAt(selectedIndex).Key;

                if (examDetails != null && examDetails.Count() > 0)
                {
                    exam.Clear();

                    examDetails.Where(t => t.ExamCategoryID == ca_examcategoryid.Text && t.TermID == ca_termid.Text).ToList().ForEach(x =>
                    {
                        if (!exam.ContainsKey(x.ExamID))
                        {
                            exam.Add(x.ExamID, x.ExamName);
                        }
                    });

                    pickerCAExam.ItemsSource = exam.Values.ToArray();
                }

            }

            // The selection is reset after ItemsSource changes so the old index can't point at an
            // entry in the new list.
            pickerCAExam.SelectedIndex = -1;
            ca_examid.Text = "";
        }

        /// <summary>
        /// Reads from exam, which must be the dictionary last set as pickerCAExam's ItemsSource for
        /// the index to line up.
        /// </summary>
        void OnPickerCAExamSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                ca_examid.Text = exam.ElementAt(selectedIndex).Key;
            }
        }

        /// <summary>
        /// All four buttons share this permission flow: check the storage status, show the
        /// rationale alert only when the platform asks for it, then request. Generation goes ahead
        /// only when the final status is Granted.
        /// </summary>
        async void BtnCAReport_Clicked(object sender, EventArgs e)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();

            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {

                    await DisplayAlert("Permission Required", "Storage permission required", "OK");
                }
              status=  await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();

            }

            if (status == PermissionStatus.Granted)
            {



                // All three CA ids must be non-blank after trimming. Otherwise the user sees the
                // mandatory-fields alert and nothing is requested.
                if (ca_examcategoryid.Text.Trim() != "" && ca_examid.Text.Trim() != "" && ca_termid.Text.Trim() != "")
                {
                    // The session ids supply the year, class, division and student. The trailing 1
                    // is what sets this call apart from the other three buttons, which pass 2, 3
                    // and 4.
                    var CAReport = await GlobalFunctions.GenerateExamCrystalReport(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID, SessionHelpers.CurrentStudentsID, ca_termid.Text, ca_examcategoryid.Text, ca_examid.Text, 1);

                    // A null result counts as a failed generation, so it is reported to the user
                    // instead of opened.
                    if (CAReport != null)
                    {
                        // The ticks suffix gives each file a fresh name, so repeated taps for the
                        // same student never produce the same file name.
                        CGlobal.LoadAndDisplayPDF(CAReport, "CA_" + SessionHelpers.CurrentStudentsID + "_" + DateTime.Now.Ticks.ToString() + ".pdf");

                    }
                    else
                    {
                        await DisplayAlert("Alert", "Error to generate reprt now, please try after some time", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "All fields are mandatory", "OK");
                }
            }
            else if (status != PermissionStatus.Unknown)
            {
                // An Unknown status ends silently. Any other status that isn't Granted shows the
                // denial alert.
                await DisplayAlert("Permission Denied", "Can not continue, try again.", "OK");
            }



        }

        /// <summary>
        /// The Tw and Final handlers only record the selected id and leave every exam list
        /// untouched.
        /// </summary>
        void OnPickerTwTermSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                // termTw is the same instance as term, so this index lines up with the list shared
                // by the CA term picker.
                tw_termid.Text = termTw.ElementAt(selectedIndex).Key;
            }

        }

        void OnPickerTwExamCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                // categoryTw is the category instance, so the lookup order matches the items set
                // in OnAppearing.
                tw_examcategoryid.Text = categoryTw.ElementAt(selectedIndex).Key;
            }
        }

        void OnPickerFinalExamCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                // categoryFinal is also the category instance, so this index resolves exactly as
                // it would in the CA category picker.
                final_examcategoryid.Text = categoryFinal.ElementAt(selectedIndex).Key;
            }
        }

        /// <summary>
        /// Filters the same way as the CA term handler, but against examGb and the gb_ elements, so
        /// the CA exam list keeps its current entries.
        /// </summary>
        void OnPickerGbTermSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                gb_termid.Text = termGb.ElementAt(selectedIndex).Key;

                if (examDetails != null && examDetails.Count() > 0)
                {
                    examGb.Clear();

                    examDetails.Where(t => t.ExamCategoryID == gb_examcategoryid.Text && t.TermID == gb_termid.Text).ToList().ForEach(x =>
                    {
                        if (!examGb.ContainsKey(x.ExamID))
                        {
                            examGb.Add(x.ExamID, x.ExamName);
                        }
                    });

                    // Only the Gb exam picker is refreshed. pickerCAExam still shows whatever exam
                    // last held.
                    pickerGbExam.ItemsSource = examGb.Values.ToArray();
                }

            }

            // Clears the Gb exam on every term change, even for index -1, so the id that is sent
            // always comes from the current filter.
            gb_examid.Text = "";
            pickerGbExam.SelectedIndex = -1;
        }

        /// <summary>
        /// The Gb counterpart of the CA category handler. It filters on the Gb term and category,
        /// so either pick order gives the same list.
        /// </summary>
        void OnPickerGbExamCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                gb_examcategoryid.Text = categoryGb.ElementAt(selectedIndex).Key;

                if (examDetails != null && examDetails.Count() > 0)
                {
                    examGb.Clear();

                    examDetails.Where(t => t.ExamCategoryID == gb_examcategoryid.Text && t.TermID == gb_termid.Text).ToList().ForEach(x =>
                    {
                        if (!examGb.ContainsKey(x.ExamID))
                        {
                            examGb.Add(x.ExamID, x.ExamName);
                        }
                    });


                    pickerGbExam.ItemsSource = examGb.Values.ToArray();
                }

            }

            pickerGbExam.SelectedIndex = -1;
            gb_examid.Text = "";
        }

        /// <summary>
        /// Looks up examGb, which must still be the dictionary behind pickerGbExam's current items.
        /// </summary>
        void OnPickerGbExamSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;


            if (selectedIndex != -1)
            {
                gb_examid.Text = examGb.ElementAt(selectedIndex).Key;
            }
        }
    

        /// <summary>
        /// Same permission flow as the CA button.
        /// </summary>
        async void BtnTwReport_Clicked(object sender, EventArgs e)
        {

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();

            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {

                    await DisplayAlert("Permission Required", "Storage permission required", "OK");
                }
                status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();

            }

            if (status == PermissionStatus.Granted)
            {
                // This section checks only its term and category ids before generating.
                if (tw_examcategoryid.Text.Trim() != "" && tw_termid.Text.Trim() != "")
                {
                    // Passes 2 as the trailing number, the value that sets this request apart from
                    // the other three buttons.
                    var TwReport = await GlobalFunctions.GenerateExamCrystalReport(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID, SessionHelpers.CurrentStudentsID, tw_termid.Text, tw_examcategoryid.Text, ca_examid.Text, 2);

                    if (TwReport != null)
                    {
                        CGlobal.LoadAndDisplayPDF(TwReport, "TW_" + SessionHelpers.CurrentStudentsID + "_" + DateTime.Now.Ticks.ToString() + ".pdf");

                    }
                    else
                    {
                        await DisplayAlert("Alert", "Error to generate reprt now, please try after some time", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "All fields are mandatory", "OK");
                }

            }
            else if (status != PermissionStatus.Unknown)
            {
                await DisplayAlert("Permission Denied", "Can not continue, try again.", "OK");
            }



        }
        /// <summary>
        /// Same permission flow as the other buttons.
        /// </summary>
        async void BtnFinalReport_Clicked(object sender, EventArgs e)
        {

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();

            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {

                    await DisplayAlert("Permission Required", "Storage permission required", "OK");
                }
                status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();

            }

            if (status == PermissionStatus.Granted)
            {



                // Only the final category id is checked before generating.
                if (final_examcategoryid.Text.Trim() != "")
                {
                    // Passes 3 as the trailing number.
                    var FinalReport = await GlobalFunctions.GenerateExamCrystalReport(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID, SessionHelpers.CurrentStudentsID, ca_termid.Text, final_examcategoryid.Text, ca_examid.Text, 3);

                    if (FinalReport != null)
                    {
                        CGlobal.LoadAndDisplayPDF(FinalReport, "Final_" + SessionHelpers.CurrentStudentsID + "_" + DateTime.Now.Ticks.ToString() + ".pdf");

                    }
                    else
                    {
                        await DisplayAlert("Alert", "Error to generate reprt now, please try after some time", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "All fields are mandatory", "OK");
                }

            }

            else if (status != PermissionStatus.Unknown)
            {
                await DisplayAlert("Permission Denied", "Can not continue, try again.", "OK");
            }




        }
  
        /// <summary>
        /// Same permission flow as the other buttons.
        /// </summary>
        async void BtnGbReport_Clicked(object sender, EventArgs e)
        {

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();

            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                {

                    await DisplayAlert("Permission Required", "Storage permission required", "OK");
                }
                status = await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();

            }

            if (status == PermissionStatus.Granted)
            {



                // As in the CA section, all three Gb ids must be non-blank after trimming.
                if (gb_examcategoryid.Text.Trim() != "" && gb_examid.Text.Trim() != "" && gb_termid.Text.Trim() != "")
                {
                    // Passes 4 as the trailing number, with the term, category and exam all taken
                    // from the gb_ elements.
                    var GBReport = await GlobalFunctions.GenerateExamCrystalReport(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID, SessionHelpers.CurrentStudentDivisionID, SessionHelpers.CurrentStudentsID, gb_termid.Text, gb_examcategoryid.Text, gb_examid.Text, 4);

                    if (GBReport != null)
                    {
                        CGlobal.LoadAndDisplayPDF(GBReport, "GB_" + SessionHelpers.CurrentStudentsID + "_" + DateTime.Now.Ticks.ToString() + ".pdf");

                    }
                    else
                    {
                        await DisplayAlert("Alert", "Error to generate reprt now, please try after some time", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "All fields are mandatory", "OK");
                }

            }

            else if (status != PermissionStatus.Unknown)
            {
                await DisplayAlert("Permission Denied", "Can not continue, try again.", "OK");
            }




        }

    }
}
