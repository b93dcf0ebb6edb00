/*
 * Plain data holder for one menu entry: a title, plus icon and command values held as strings.
 */
using Xamarin.Forms;

namespace Brivaza
{
    public class MenuViewModel 
    {
        public string Title { get; set; }

        public string imageIcon { get; set; }

        public string tapCommand { get; set; }

        public MenuViewModel()
        {
        }
    }
}
