/*
 * Shows either text (type 1, in the label with the web view hidden) or a PDF (type 2, loaded from
 * the school's upload folder through the Google Docs viewer); any other type leaves the label
 * empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    public partial class ELessonNotePage : ContentPage
    {
        public ELessonNotePage(string url,int typeid)
        {
            InitializeComponent ();
            lblVideoText.Text = "";

            if (typeid == 1)
            {
                lblVideoText.Text = url;
                lblVideoText.IsVisible = true;
                webView.IsVisible = false;
            }
            else if (typeid == 2)
            {
                webView.Source = "https://docs.google.com/gview?embedded=true&url=" + SessionHelpers.CurrentSchoolUrl + "/Uploads/Elesson/" + url;
                lblVideoText.IsVisible = false;
                webView.IsVisible = true;
            }

        }
    }
}
