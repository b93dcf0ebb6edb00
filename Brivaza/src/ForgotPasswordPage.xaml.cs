/*
 * Tapping the send button pushes a new verification page onto this page's navigation stack.
 */
using System;
using Xamarin.Forms;

namespace Brivaza
{
	public partial class ForgotPasswordPage : ContentPage
	{
		public ForgotPasswordPage ()
		{
			InitializeComponent ();

			btnSend.Clicked += BtnSend_Clicked;
		}

        async void BtnSend_Clicked(object sender, EventArgs e)
        {
			// The false argument makes the push happen without animation.
			await this.Navigation.PushAsync(new ForgotPasswordVerifyPage(), false);
		}
    }
}
