/*
 * Login screen for the most recently stored school. On appearing it loads every saved school,
 * takes the last one, publishes its URL and code through SessionHelpers, and shows its name and
 * logo. The login button checks the inputs, calls GlobalFunctions.Login with trimmed credentials
 * and, on success, replaces the application's main page. The other buttons go back to the previous
 * page or open the device's SMS or phone app.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Brivaza
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();

			btnLogin.Clicked += BtnLogin_Clicked;
			// The spinner stays hidden until a login attempt starts.
			activityLoader.IsVisible = false;
			btnCall.Clicked += BtnCall_Clicked;
			btnMessage.Clicked += BtnMessage_Clicked;
			btnChangeSchool.Clicked += BtnChangeSchool_Clicked;
		}

		async void BtnChangeSchool_Clicked(object sender, System.EventArgs e)
		{
			await Navigation.PopAsync();
		}

		async void BtnFP_Clicked(object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new ForgotPasswordPage(), false);
		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			var schools = await App.Database.GetSchoolAllAsync();
			// This must be set before the logo path below, which is built from it as base URL +
			// "/Uploads/SchoolImages/" + ImagePath.
			SessionHelpers.CurrentSchoolUrl = schools.LastOrDefault().FirmUrl;

			lblSchoolName.Text = schools.LastOrDefault().SchoolName.ToUpperInvariant();
            imgSchoolLogo.Source = SessionHelpers.CurrentSchoolUrl + "/Uploads/SchoolImages/" + schools.LastOrDefault().ImagePath;
			SessionHelpers.CurrentEntityName = schools.LastOrDefault().FirmCode;
		}
		async void BtnLogin_Clicked(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(tbxUsername.Text) && !string.IsNullOrWhiteSpace(tbxPassword.Text))
			{
				activityLoader.IsVisible = true;
				// Leading and trailing spaces are trimmed before sending.
				if (await GlobalFunctions.Login(tbxUsername.Text.Trim(), tbxPassword.Text.Trim()))
				{
					activityLoader.IsVisible = false;
					Application.Current.MainPage = new HomeMasterDetailsPage();
					await Navigation.PushAsync(new HomeMasterDetailsPage(), false);
				}
				else
				{
					activityLoader.IsVisible = false;
					await DisplayAlert("Incorrect Credentials", "Please verify your username and password", "OK");
				}
			}
			else
			{
				activityLoader.IsVisible = false;
				await DisplayAlert("Required", "Username and password is mandatory", "OK");
			}
		}
		async void BtnMessage_Clicked(object sender, EventArgs e)
		{
			// Opens the SMS app only when the device reports a handler for the URI; otherwise the
			// tap does nothing.
			if (await Xamarin.Essentials.Launcher.CanOpenAsync(new Uri("sms:5550123456")))
			{
				await Xamarin.Essentials.Launcher.OpenAsync(new Uri("sms:5550123456"));
			}
		}
		async void BtnCall_Clicked(object sender, EventArgs e)
		{
			if (await Xamarin.Essentials.Launcher.CanOpenAsync(new Uri("tel:5550198765")))
			{
				await Xamarin.Essentials.Launcher.OpenAsync(new Uri("tel:5550198765"));
			}
		}
	}
}
