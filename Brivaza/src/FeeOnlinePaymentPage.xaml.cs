/*
 * Choosing a mode in the picker loads that mode's fee particulars from WebApi into checkable rows,
 * and tapping a row flips its tick. Proceed turns the ticked rows into a flat keyed dictionary and
 * pushes the confirmation page with it and the mode name. The picker index links Modes to
 * ModeLabels, so the two arrays must keep the same length and order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    /// <summary>
    /// Pay Online: pick a fee mode, tick the particulars to pay, then Proceed opens
    /// FeeOnlineConfirmationPage with them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeeOnlinePaymentPage : ContentPage
    {
        // The mode names are the cases FeeOnlineConfirmationPage.OnAppearing maps; the labels are
        // what the picker shows, in the same order.
        static readonly string[] Modes = { "StudentFeeWiseCurrentMonth", "StudentFeeWise", "StudentFeeCurrentMonth", "StudentFeeMonthWise", "StudentFeeYearWise", "Termly" };
        static readonly string[] ModeLabels = { "Fee Wise (Current Month)", "Fee Wise", "Current Month", "Month Wise", "Year Wise", "Termly" };

        public FeeOnlinePaymentPage()
        {
            InitializeComponent();
            // The loader is visible only while a fee request is running.
            activityLoader.IsVisible = false;
            pickerMode.ItemsSource = ModeLabels;
            listView.ItemSelected += ListView_ItemSelected;
            btnProceed.Clicked += BtnProceed_Clicked;
        }

        /// <summary>
        /// Tapping a row ticks or unticks it.
        /// </summary>
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, which ends here.
            if (e.SelectedItem == null)
                return;
            var item = (FeeOnlinePaymentItem)e.SelectedItem;
            // IsSelected raises PropertyChanged, so the row's tick redraws without reloading the
            // list. The selection is then cleared so the same row can be tapped again to untick
            // it.
            item.IsSelected = !item.IsSelected;
            ((ListView)sender).SelectedItem = null;
        }

        async void OnPickerModeSelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means no mode is chosen, so nothing is loaded.
            if (pickerMode.SelectedIndex == -1)
                return;
            // The request uses the mode's internal name, not the label the picker shows.
            string mode = Modes[pickerMode.SelectedIndex];
            activityLoader.IsVisible = true;
            // Old rows are removed first, so rows from the previous mode cannot be ticked while
            // loading.
            listView.ItemsSource = null;
            var fees = await WebApi.GetFeesDetailsOfStudents(mode, "");
            // A null reply, null results or zero results all hide the list and show the no-data
            // label.
            if (fees != null && fees.results != null && fees.results.Count() > 0)
            {
                // Builds a new list on every load, so ticks from an earlier mode are dropped.
                // Amount is turned into text for display.
                listView.ItemsSource = fees.results.Select(t => new FeeOnlinePaymentItem
                {
                    Particular = t.particular,
                    ParticularID = t.ParticularID,
                    Mode = t.Mode,
                    Amount = t.Amount.ToString()
                }).ToList();
                listView.IsVisible = true;
                lblNoData.IsVisible = false;
            }
            else
            {
                listView.IsVisible = false;
                lblNoData.IsVisible = true;
            }
            activityLoader.IsVisible = false;
        }

        async void BtnProceed_Clicked(object sender, EventArgs e)
        {
            // The as-cast gives null when no list has been loaded yet, and the check below treats
            // that the same as no ticks.
            var selected = (listView.ItemsSource as List<FeeOnlinePaymentItem>)?.Where(t => t.IsSelected).ToList();
            if (pickerMode.SelectedIndex == -1 || selected == null || selected.Count == 0)
            {
                await DisplayAlert("Required", "Please select a fee mode and the particulars to pay", "Cancel");
                return;
            }
            // Three keys per particular (GetParticularFeesDetailsOfStudent counts Count / 3), indexed
            // from 0: ParticularID{i}, Particular{i}, Mode{i}.
            var particulars = new Dictionary<string, string>();
            // For example, two ticked rows give six entries: ParticularID0, Particular0, Mode0,
            // ParticularID1, Particular1, Mode1. Count / 3 then gives 2.
            for (int i = 0; i < selected.Count; i++)
            {
                particulars.Add("ParticularID" + i, selected[i].ParticularID);
                particulars.Add("Particular" + i, selected[i].Particular);
                particulars.Add("Mode" + i, selected[i].Mode);
            }
            // The confirmation page gets the internal mode name, not its label.
            await Navigation.PushAsync(new FeeOnlineConfirmationPage(particulars, Modes[pickerMode.SelectedIndex]));
        }
    }

    /// <summary>
    /// One fee row. Only IsSelected notifies, so the other values must be set before the row is
    /// shown.
    /// </summary>
    public class FeeOnlinePaymentItem : INotifyPropertyChanged
    {
        bool isSelected;
        public string Particular { get; set; }
        public string ParticularID { get; set; }
        public string Mode { get; set; }
        public string Amount { get; set; }
        public bool IsSelected
        {
            get => isSelected;
            // Notifies only on a real change, so setting the same value again does not redraw the
            // row.
            set { if (isSelected != value) { isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected))); } }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
