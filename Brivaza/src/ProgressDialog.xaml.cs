/*
 * A compiled-XAML Grid used as a loading overlay; its Loader image gets its source from
 * CGlobal.GetLoaderSource after InitializeComponent creates it.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressDialog : Grid
    {
        public ProgressDialog()
        {
            InitializeComponent();
            Loader.Source = CGlobal.GetLoaderSource();
        }
    }
}
