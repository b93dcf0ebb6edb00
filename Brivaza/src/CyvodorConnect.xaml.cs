/*
 * Shows a URL in a modal web page and turns its outcome into a CyvodorResponse. A finished
 * navigation to a URL containing the response expression runs cyvodor.ValidateResponse, the close
 * button stores a cancelled result, and either path can pop the modal, after which callers read
 * getResult.
 */
using System;
using Cyvodor;
using Cyvodor.model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CyvodorConnect : ContentPage
    {
        private CyvodorResponse result = null;
        private CyvodorConfig config = null;
        private Cyvodor.model.Cyvodor cyvodor = null;
        public CyvodorConnect(String url, CyvodorConfig config, Cyvodor.model.Cyvodor cyvodor)
        {
            InitializeComponent();
            // Only spaces are escaped, so "a b" becomes "a%20b".
            url = url.Replace(" ", "%20");
            this.config = config;
            this.cyvodor = cyvodor;
            this.Browser.Source = url;
            Browser.VerticalOptions = LayoutOptions.FillAndExpand;

        }

        public CyvodorResponse getResult()
        {
            // Null until the close button or a matching navigation sets it.
            return result;
        }

        void closeClicked(object sender, EventArgs e)
        {
            result = new CyvodorResponse();
            result.Status = "Txn Cancelled";
            result.TransactionId = cyvodor.TransactionId;
            Navigation.PopModalAsync();
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            if (e.Url.Contains(CyvodorConfig.GetResponseExpression()))
            {
                result = cyvodor.ValidateResponse();
                // An INITIATED status keeps the page open, so later navigations are checked again.
                if(result.Status != "INITIATED")
                {
                    Navigation.PopModalAsync();
                }
            }

        }
    }
}
