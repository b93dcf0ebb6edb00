/*
 * Lets the user enter a firm URL, checks it through GlobalFunctions.School, and on success pushes
 * MainPage, showing an activity loader during the check and an alert otherwise. When the page
 * appears and SessionHelpers.CurrentStudentsID is already set, it pushes HomeMasterDetailsPage
 * instead. Call and message buttons pass fixed tel: and sms: URIs to Xamarin.Essentials.Launcher.
 */
using System;

namespace Brivaza {
    
    
    /// <summary>
    /// FirmSelectPage
    /// </summary>
    public partial class FirmSelectPage : global::Xamarin.Forms.ContentPage {
        
        public FirmSelectPage(bool is_from_logout = false) {
            try {
                // After logout, App.database is rebuilt from App.dbpath and the main page becomes
                // a new navigation stack rooted at a fresh FirmSelectPage, built with the default
                // false so it does not repeat this reset.
                if(is_from_logout)
                {
                    App.database = new Database(App.dbpath);
                    Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new FirmSelectPage());
                }
                this.InitializeComponent();
                // Handlers are attached only after InitializeComponent has created the named
                // controls.
                btnVerify.Clicked += ButtonClicked;
                this.activityLoader.IsVisible = false;
                btnCall.Clicked += BtnCall_Clicked;
                btnMessage.Clicked += BtnMessage_Clicked;
            }
            catch (Exception)
            {
            }
        }

        async void BtnMessage_Clicked(object sender, EventArgs e)
        {
            // Checking CanOpenAsync first means nothing is launched when no app handles the
            // scheme.
            if (await Xamarin.Essentials.Launcher.CanOpenAsync(new Uri("sms:5550100100")))
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("sms:5550100100"));
            }
        }

        async void BtnCall_Clicked(object sender, EventArgs e)
        {
            if (await Xamarin.Essentials.Launcher.CanOpenAsync(new Uri("tel:05550100200")))
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("tel:05550100200"));
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // A stored student ID skips firm entry, pushing the home page without animation.
                if (!string.IsNullOrEmpty(SessionHelpers.CurrentStudentsID))
                {
                    await Navigation.PushAsync(new HomeMasterDetailsPage(), false);
                }
            }
            catch (Exception)
            {
            }
        }

        async void ButtonClicked(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty, and the URL is trimmed before it is verified.
            if (!string.IsNullOrWhiteSpace(this.tbxFirm.Text))
            {
                this.activityLoader.IsVisible = true;
                if (await GlobalFunctions.School(this.tbxFirm.Text.Trim()))
                {
                    this.activityLoader.IsVisible = false;
                    await Navigation.PushAsync(new MainPage(), false);
                }
                else
                {

                    this.activityLoader.IsVisible = false;
                    await DisplayAlert("Verify Url", "Cant find any school, please verify your firm url", "OK");
                }
            }
            else
            {
                this.activityLoader.IsVisible = false;
                await DisplayAlert("Required", "Please enter a firm url", "OK");
            }
        }
    }
}
