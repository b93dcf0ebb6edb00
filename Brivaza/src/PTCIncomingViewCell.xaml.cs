/*
 * Code-behind for a Xamarin.Forms list cell; its constructor only builds the layout declared in
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PTCIncomingViewCell : ViewCell
    {
        public PTCIncomingViewCell()
        {
            InitializeComponent();
        }
    }
}
