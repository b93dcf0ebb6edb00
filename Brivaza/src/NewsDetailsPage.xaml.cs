/*
 * Shows one news item: the constructor builds the XAML controls, then copies the view model's
 * title, dates and text into labels once.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailsPage : ContentPage
    {
        public NewsDetailsPage(NewsViewModel news)
        {
            // This must run before the label assignments, because it creates the labels they use.
            InitializeComponent();

            lblTitle.Text = news.Title;
            lblCreatedAt.Text = "Created At : " + news.CreatedAt;
            lblExpireOn.Text = "Expire On : " + news.ExpiryOn;
            lblDescription.Text = news.News;
        }
    }
}
