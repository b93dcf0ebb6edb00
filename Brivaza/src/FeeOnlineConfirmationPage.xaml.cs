/*
 * Loads fee lines for the chosen particulars and shows them with totals, then starts an online
 * payment for the payable amount. When the page appears, OnAppearing turns SelectedMode into the
 * Mode string sent to WebApi and fills listView and the summary labels. BtnProceed_Clicked then
 * reads the amount back from lblPayable, so it depends on OnAppearing having set that label first.
 * The proceed button is shown only after a load returns at least one fee line. The payment itself
 * runs in a CyvodorConnect page pushed modally, and its result is read when that page disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeeOnlineConfirmationPage : ContentPage
    {
        /// <summary>
        /// Fee particulars passed in by the caller and sent unchanged to the fee-details call.
        /// </summary>
        Dictionary<string, string> particular_list = new Dictionary<string, string>();
        string Mode = "";
        string SelectedMode = "";
        public FeeOnlineConfirmationPage(Dictionary<string, string> particulars, string modes)
        {
            InitializeComponent();
            activityLoader.IsVisible = false;
            particular_list = particulars;
            SelectedMode = modes;
            btnProceed.Clicked += BtnProceed_Clicked;
        }
        /// <summary>
        /// Builds the payment request from the on-screen payable amount and opens the payment page.
        /// </summary>
        private void BtnProceed_Clicked(object sender, EventArgs e)
        {
            try
            {
                Cyvodor.model.CyvodorConfig config = new Cyvodor.model.CyvodorConfig();
                config.Mode = Cyvodor.model.CyvodorConfig.MODE_UAT;
                config.Login = "<LOGIN>";
                config.Password = "<PASSWORD>";
                config.ProdId = "NSE";
                config.ReqHashKey = "<REQUEST_HASH_KEY>";
                config.ResHashKey = "<RESPONSE_HASH_KEY>";
                Cyvodor.model.Cyvodor cyvodor = new Cyvodor.model.Cyvodor(config);
                // Takes the amount by stripping the label prefix set in OnAppearing, so "Payable :
                // 850" gives "850". The amount breaks if the label format changes.
                cyvodor.Amount = lblPayable.Text.Replace("Payable : ", "").Trim();
                // Ticks change every 100 ns, so each press gets a new transaction id.
                cyvodor.TransactionId = "testXam4" + DateTime.Now.Ticks.ToString();
                // The quoted slashes stay literal slashes under any culture, giving a
                // day/month/year time string.
                cyvodor.TransactionDate = DateTime.Now.ToString("dd'/'MM'/'yyyy HH:mm:ss");
                cyvodor.UDF1 = "Test Name";
                cyvodor.UDF3 = "9999999999";
                cyvodor.UDF2 = "test@example.com";
                cyvodor.UDF4 = "address";
                String paymentUrl = cyvodor.processPayment();
                CyvodorConnect connection = new CyvodorConnect(paymentUrl, config, cyvodor);
                // When the modal payment page closes, its result is fetched. The value is not used
                // here.
                connection.Disappearing += (sender2, e2) =>
                {
                    connection.getResult();
                };
                // The call is not awaited, so the handler returns as soon as the push starts.
                Navigation.PushModalAsync(connection);
            }
            catch(Exception)
            {
                // Any exception while building the request or the URL shows this generic alert.
                DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
        }
        /// <summary>
        /// Because this is async void, exceptions from the awaited calls do not reach a caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Mode is mapped from the mode chosen on the payment page, so a later appearance (such
            // as after the payment modal closes) maps the same value again.
            switch (SelectedMode)
            {
                case "StudentFeeWiseCurrentMonth":
                    Mode = "Fee";
                    break;
                case "StudentFeeWise":
                    Mode = "Fee";
                    break;
                case "StudentFeeCurrentMonth":
                    Mode = "Month";
                    break;
                case "StudentFeeMonthWise":
                    Mode = "Month";
                    break;
                case "StudentFeeYearWise":
                    Mode = "Year";
                    break;
                case "Termly":
                    Mode = "TermlyFees";
                    break;
                default:
                    // Any unlisted or null key falls here, so Mode is never empty after the switch
                    // and only the particulars count can skip the load.
                    Mode = "TermEachFee";
                    break;

            }
            if (particular_list.Count > 0 && Mode != "")
            {
                activityLoader.IsVisible = true;
                // Both calls run one after the other. Balance and advance data are fetched even if
                // no fee lines come back.
                var fees = await WebApi.GetParticularFeesDetailsOfStudent(particular_list, Mode, "");
                var others = await WebApi.GetFeeBalanceAdvanceAmount("");
                if (fees != null && fees.results.Count() > 0)
                {
                    listView.ItemsSource = ((from t in fees.results
                                             select new StudentFeesConfirmViewModel
                                             {
                                                 FeesName = t.FeesName,
                                                 DueDate = "DueDate : " + t.Dates,
                                                 Amount = "Amount : " + t.FeeAmount.ToString(),
                                                 Fine = "Fine : " + t.FineAmountWithIncrement.ToString(),
                                                 TotalAmount = "Total Amount : " + t.TotalFeeWithAllFine.ToString(),
                                                 Tax = "Tax : " + t.TaxAmount.ToString(),
                                                 Discount = "Discount : " + t.DiscountAmount.ToString(),
                                                 Scholarship = "Scholarship : " + t.ScholarshipAmount.ToString(),
                                                 AlreadyPaid = "Already Paid : " + t.AlreadyPaied.ToString(),
                                                 Payable = "Payable : " + t.BalancePayable.ToString()
                                             }).ToList());
                    // Each row gets 100 units plus one spare row, so three fee lines give a height
                    // of 400.
                    listView.HeightRequest = 100 * (fees.results.Count() + 1);
                    listView.IsVisible = true;
                    btnProceed.IsVisible = true;
                    lblTotalDiscount.Text = "Total Discount : " + fees.results.Sum(t => t.DiscountAmount).ToString();
                    lblTotalScholarship.Text = "Total Scholarship : " + fees.results.Sum(t => t.ScholarshipAmount).ToString();
                    lblTotal.Text = "Total : " + fees.results.Sum(t => t.BalancePayable).ToString();
                    // This is the plain balance total, which the other-charges block below may
                    // replace.
                    lblPayable.Text = "Payable : " + fees.results.Sum(t => t.BalancePayable).ToString();
                    if (others != null && others.results.Count() > 0)
                    {
                        lblChequeBounceFine.Text = "Cheque Bounce Fine : " + others.results.Sum(t => t.ChequeBouseFine).ToString();
                        lblAppliedAdvance.Text = "Applied Advance : " + others.results.Sum(t => t.AdvancePaidAmount).ToString();
                        // Payable is the balance plus the cheque bounce fine minus the applied
                        // advance, so 1000 + 50 - 200 gives 850.
                        lblPayable.Text = "Payable : " + (fees.results.Sum(t => t.BalancePayable) + others.results.Sum(t => t.ChequeBouseFine) - others.results.Sum(t => t.AdvancePaidAmount)).ToString();
                    }
                    activityLoader.IsVisible = false;
                }
                else
                {
                    // With no fee lines, the list and proceed button are hidden, so no payment can
                    // start from this load.
                    activityLoader.IsVisible = false;
                    listView.IsVisible = false;
                    btnProceed.IsVisible = false;
                }
            }
        }
    }
}
