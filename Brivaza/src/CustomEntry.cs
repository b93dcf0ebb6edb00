/*
 * Declares bindable properties for an entry's border, corners and resource name. Each CLR property
 * only wraps GetValue and SetValue on its static BindableProperty, so these values can be set from
 * XAML, bound or styled. A change is observed like any other bindable property.
 */
using Xamarin.Forms;

namespace Brivaza
{
    /// <summary>
    /// Entry with a border and rounded corners, drawn by the platform's renderer from these values.
    /// ResorceNameString names the entry for the platform (its resource or automation name).
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// The default of 0 keeps corners square, even though curving is enabled by default.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(CustomEntry), 0);

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly BindableProperty IsCurvedCornersEnabledProperty =
            BindableProperty.Create(nameof(IsCurvedCornersEnabled), typeof(bool), typeof(CustomEntry), true);

        /// <summary>
        /// Gray until it is set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Gray);

        /// <summary>
        /// One unit wide by default.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomEntry), 1);

        /// <summary>
        /// Defaults to an empty string, never null, until something sets it.
        /// </summary>
        public static readonly BindableProperty ResorceNameStringProperty =
            BindableProperty.Create(nameof(ResorceNameString), typeof(string), typeof(CustomEntry), string.Empty);

        /// <summary>
        /// Reads and writes go through the bindable store, so a binding on CornerRadiusProperty
        /// sees every change.
        /// </summary>
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue(IsCurvedCornersEnabledProperty); }
            set { SetValue(IsCurvedCornersEnabledProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public string ResorceNameString
        {
            get { return (string)GetValue(ResorceNameStringProperty); }
            set { SetValue(ResorceNameStringProperty, value); }
        }
    }
}
