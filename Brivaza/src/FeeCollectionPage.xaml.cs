/*
 * Shows the current student's fee receipts for the current academic year in a list. OnAppearing
 * drives the whole flow. It shows the loader and fills the list from the local database if rows
 * exist. It then awaits GlobalFunctions.FeeCollection and, whether that returns true or false,
 * reads the database again. Finally it shows either the list or the no-data label. Each row
 * becomes a FeeCollectionListViewModel, and any item selection is cleared at once so rows act as
 * display only.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(true)]
    public partial class FeeCollectionPage : ContentPage
    {
        public FeeCollectionPage()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because listView only exists once the XAML has
            // loaded.
            listView.ItemSelected += ListView_ItemSelected;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null, and this return
            // ends that second pass.
            if (e.SelectedItem == null)
                return;

            ((ListView)sender).SelectedItem = null;
        }

        protected override async void OnAppearing()
        {
           
            base.OnAppearing();
            try
            {
                activityLoader.IsVisible = true;
                // Session IDs pick the student and year. If this read returns null or no rows,
                // nothing is shown yet and the loader stays visible.
                var items = await App.Database.GetStudentFeeCollectionAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                if (items !=null && items.Count() >0 )
                {
                    // Payment mode checks the flags in the order Card, Cash, DD/Cheque. A row with
                    // none set shows "Online", and a row with both IsCard and IsCash set shows
                    // "Card".
                    listView.ItemsSource = items.Select(t => new FeeCollectionListViewModel
                    {
                        ReceiptNo=t.RecieptNumber,
                        ReceiptDate = t.PaidDate.ToShortDateString(),
                        FeeName = t.FeesName,
                        PaymentMode = t.IsCard ? "Card" : t.IsCash ? "Cash" : t.IsDDCheque ? "DD/Cheque" : "Online",
                        Amount = t.PaidAmount.ToString()

                    }).ToList();
                    // Only the list's data is set here. The visibility of listView and lblNoData
                    // is left unchanged until a branch below sets it.
                    activityLoader.IsVisible = false;
                }
                

                // Both outcomes re-read the database, so a false result still shows whatever rows
                // are stored locally.
                var result = await GlobalFunctions.FeeCollection(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                if (result)
                {
                    items = await App.Database.GetStudentFeeCollectionAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                    if (items != null && items.Count() > 0)
                    {
                        listView.ItemsSource = items.Select(t => new FeeCollectionListViewModel
                        {
                            ReceiptNo = t.RecieptNumber,
                            ReceiptDate = t.PaidDate.ToShortDateString(),
                            FeeName = t.FeesName,
                            PaymentMode = t.IsCard ? "Card" : t.IsCash ? "Cash" : t.IsDDCheque ? "DD/Cheque" : "Online",
                            Amount = t.PaidAmount.ToString()

                        }).ToList();
                        activityLoader.IsVisible = false;
                        listView.IsVisible = true;
                        lblNoData.IsVisible = false;
                    }
                    else
                    {
                        // An empty or null re-read hides the loader and the list and shows
                        // lblNoData, even if cached rows were shown earlier.
                        activityLoader.IsVisible = false;
                        listView.IsVisible = false;
                        lblNoData.IsVisible = true;
                    }

                }
                else 
                {
                    items = await App.Database.GetStudentFeeCollectionAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentsID);
                    if (items != null && items.Count() > 0)
                    {
                        listView.ItemsSource = items.Select(t => new FeeCollectionListViewModel
                        {
                            ReceiptNo = t.RecieptNumber,
                            ReceiptDate = t.PaidDate.ToShortDateString(),
                            FeeName = t.FeesName,
                            PaymentMode = t.IsCard ? "Card" : t.IsCash ? "Cash" : t.IsDDCheque ? "DD/Cheque" : "Online",
                            Amount = t.PaidAmount.ToString()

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
                // Any exception from the reads, the call above or the mapping lands here, and the
                // list keeps whatever ItemsSource was last set.
                activityLoader.IsVisible = false;
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
        }

    }

}
