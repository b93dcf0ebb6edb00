using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordResetPage : ContentPage
    {
        public ForgotPasswordResetPage()
        {
            InitializeComponent();

            // btnReset is set by InitializeComponent from its XAML x:Name, so subscribe only after
            // that call.
            btnReset.Clicked += BtnReset_Clicked;
        }

        async void BtnReset_Clicked(object sender, EventArgs e)
        {
            // Update ends the walk: the Send and Verify pages leave the stack and the login page
            // shows again.
            foreach (var page in Navigation.NavigationStack.Where(p => p is ForgotPasswordPage || p is ForgotPasswordVerifyPage).ToList())
                Navigation.RemovePage(page);
            await Navigation.PopAsync(false);
        }
    }
}
