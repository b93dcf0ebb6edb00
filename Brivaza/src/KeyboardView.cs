using Xamarin.Forms;

namespace Brivaza.Controls
{
    /// <summary>
    /// Grid whose content the platform's renderer keeps above the on-screen keyboard.
    /// </summary>
    public class KeyboardView : Grid
    {
    }
}
