using System;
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
            await Navigation.PushAsync(new ForgotPasswordResetPage(), false);
        }
    }
}
