/*
 * Adds a bindable switch whose change callback sets the editor's AutoSize, so the editor either
 * follows text changes or keeps a fixed size.
 */
using Xamarin.Forms;

namespace Brivaza.Controls
{
    /// <summary>
    /// Editor that grows with its text when IsExpandable is set.
    /// </summary>
    public class ExtendedEditorControl : Editor
    {
        /// <summary>
        /// The callback runs only when the value changes, so AutoSize keeps Editor's own default
        /// until IsExpandable is first set to something other than false.
        /// </summary>
        public static readonly BindableProperty IsExpandableProperty =
            BindableProperty.Create(nameof(IsExpandable), typeof(bool), typeof(ExtendedEditorControl), false,
                propertyChanged: (bindable, oldValue, newValue) =>
                    ((Editor)bindable).AutoSize = (bool)newValue ? EditorAutoSizeOption.TextChanges : EditorAutoSizeOption.Disabled);

        public bool IsExpandable
        {
            get { return (bool)GetValue(IsExpandableProperty); }
            set { SetValue(IsExpandableProperty, value); }
        }
    }
}
