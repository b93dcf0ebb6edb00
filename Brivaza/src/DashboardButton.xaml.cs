/*
 * A Xamarin.Forms view showing an icon and a text label, whose properties read and write its child
 * controls directly.
 */
using Xamarin.Forms;
namespace Brivaza
{
    public partial class DashboardButton : ContentView
    {
        public DashboardButton()
        {
            // Icon and Label use the child controls this call sets up, so it must run before
            // either is accessed.
            InitializeComponent();
        }

        public ImageSource Icon {
            get { return DashboardMenuIcon.Source;}
            set { DashboardMenuIcon.Source = value; }
        }
        public string Label {
            get { return DashboardMenuLabel.Text; }
            set { DashboardMenuLabel.Text = value; }
        }
    }
}
