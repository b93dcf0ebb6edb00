using Brivaza;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brivaza
{
    [DesignTimeVisible(false)]
    public partial class LiveClassPage : ContentPage
    {
        private readonly BigBlueButton _bbb = new BigBlueButton(CGlobal.liveclass_url + "/bigbluebutton/api", "YOUR_BBB_SHARED_SECRET");
        private OnlineClassViewModel onlineclass = new OnlineClassViewModel();

        public LiveClassPage(OnlineClassViewModel onlineClass)
        {
            InitializeComponent();

            onlineclass = onlineClass;
            HtmlWebViewSource html = new HtmlWebViewSource();
            html.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
            // Bottom padding of 56.25% (9/16) keeps the box at 16:9, and the absolutely positioned
            // iframe fills it at any width. The room is the school's (m) and the class's (mn).
            html.Html = "<html><body>  <div style=' position: relative; padding-bottom: 56.25%; padding-top: 25px;'> <iframe style='position: absolute; top: 0; left: 0; width: 100%; height: 100%;'  src='" + CGlobal.liveclass_url + "/?m=" + Uri.EscapeDataString(SessionHelpers.CurrentEntityName) + "&mn=" + Uri.EscapeDataString(onlineclass.RoomID) + "&n=guest&t=edo' ></iframe></div> </body></html>";
            webView.Source = html;
            // Replaces the StackLayout so the web view becomes the page's only content and fills
            // the page.
            Content = webView;
        }
    }
}
