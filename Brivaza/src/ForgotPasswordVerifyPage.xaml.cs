/*
 * A Xamarin.Forms page whose verify button pushes a new reset page onto the navigation stack
 * without animation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brivaza
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordVerifyPage : ContentPage
	{	
		public ForgotPasswordVerifyPage ()
		{
			InitializeComponent ();

			// Subscribed only after InitializeComponent, which creates btnVerify.
			btnVerify.Clicked += BtnVerify_Clicked;
		}

        async void BtnVerify_Clicked(object sender, EventArgs e)
        {
			await Navigation.PushAsync(new ForgotPasswordResetPage(), false);
        }
    }
}
