/*
 * Shows the current student's fee items for the current academic year as a list of month, amount
 * and fee name. On appearing, the page first reads stored rows from App.Database and shows them at
 * once. It then awaits GlobalFunctions.FeeStructure with the year, student, class and division
 * IDs. It reads the database again and lets that second result decide whether the list or the
 * no-data label shows. Tapping a row clears its selection straight away, so rows never stay
 * highlighted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeeStructurePage : ContentPage
    {
        public FeeStructurePage()
        {
            InitializeComponent();
            listView.ItemSelected += ListView_ItemSelected;
            // The list starts empty and is only filled when OnAppearing finds rows.
            listView.ItemsSource = null;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this early return stops that second event from looping.
            if (e.SelectedItem == null)
            {
                return;
            }
            ((ListView)sender).SelectedItem = null;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The loader stays visible until a read finds rows, the second read finds none or a read
            // fails.
            activityLoader.IsVisible = true;
            try
            {
                List<StudentFeeStructure> lstFeeStructure = await App.Database.GetStudentFeeStructureAllByIdAsync(
                                                            SessionHelpers.CurrentAcademicYearID,
                                                            SessionHelpers.CurrentStudentsID);
                // This first read lets stored rows show before the slower FeeStructure call
                // finishes. If it finds nothing, the loader stays up and the list and label are
                // left untouched.
                if (lstFeeStructure != null && lstFeeStructure.Count() > 0)
                {

                    listView.ItemsSource = (from t in lstFeeStructure
                                            select new FeeStructureListViewModel
                                            {
                                                Month = t.Month,
                                                FeeAmount = t.Amount.ToString(),
                                                FeeName = t.FeesName
                                            }).ToList();
                    activityLoader.IsVisible = false;
                }

                bool FeeStructureStatus = await GlobalFunctions.FeeStructure(SessionHelpers.CurrentAcademicYearID,
                                                                    SessionHelpers.CurrentStudentsID,
                                                                    SessionHelpers.CurrentStudentClassID,
                                                                    SessionHelpers.CurrentStudentDivisionID);
                // The condition is true for both values of FeeStructureStatus, so the second read
                // runs whenever the call returns without throwing.
                if (FeeStructureStatus || !FeeStructureStatus)
                {
                    lstFeeStructure = await App.Database.GetStudentFeeStructureAllByIdAsync(
                                                                SessionHelpers.CurrentAcademicYearID,
                                                                SessionHelpers.CurrentStudentsID);
                    // Only this second read's result sets the final visibility of listView and
                    // lblNoData.
                    if (lstFeeStructure != null && lstFeeStructure.Count() > 0)
                    {

                        listView.ItemsSource = (from t in lstFeeStructure
                                                select new FeeStructureListViewModel
                                                {
                                                    Month = t.Month,
                                                    FeeAmount = t.Amount.ToString(),
                                                    FeeName = t.FeesName
                                                }).ToList();
                        activityLoader.IsVisible = false;
                        listView.IsVisible = true;
                        lblNoData.IsVisible = false;
                    }
                    else
                    {
                        activityLoader.IsVisible = false;
                        listView.IsVisible = false;
                        lblNoData.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
                // A throw from either read or from FeeStructure hides the loader but leaves
                // listView and lblNoData as they were before the alert is shown.
                activityLoader.IsVisible = false;
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
        }
    }
}
