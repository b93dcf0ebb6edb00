using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    /// <summary>
    /// Comments tab of ELessonDetailsTabbedPage. The input bar sits in the page's Grid, so its
    /// Parent.Parent is this page and finds the ElessonCommentViewModel here.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonCommentPage : ContentPage
    {
        public ELessonCommentPage(List<ELessonCommentItem> eLessonCommentItems)
        {
            InitializeComponent();
            BindingContext = new ElessonCommentViewModel(eLessonCommentItems);
            listView.ItemSelected += (sender, e) => { if (e.SelectedItem != null) ((ListView)sender).SelectedItem = null; };
        }
    }
}
