/*
 * Gives a tapped view a brief press effect: on attach it hooks the view's first gesture recognizer
 * if that is a TapGestureRecognizer, and each tap shrinks the view to 0.85 scale and back while a
 * Label's text turns black. The _isAnimating flag drops taps that arrive while an effect is
 * running. Detaching unhooks whatever recognizer is first at that time.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Brivaza
{
    public class ViewTappedButtonBehavior : Behavior<View>
    {
        /// <summary>
        /// Belongs to the behavior instance, so if one instance is attached to several views, a tap
        /// on one blocks the others until its effect ends.
        /// </summary>
        private bool _isAnimating;

		protected override void OnAttachedTo (View bindable)
		{
            // Only the first recognizer is checked, so a view with no recognizers, or whose first
            // one is not a tap, gets no effect.
            var tapGesture = bindable.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer;
            if (tapGesture != null)
            {
                tapGesture.Tapped += View_Tapped;
            }

            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            var tapGesture = bindable.GestureRecognizers.FirstOrDefault() as TapGestureRecognizer;
            if (tapGesture != null)
            {
                tapGesture.Tapped -= View_Tapped;
            }

            base.OnDetachingFrom(bindable);
        }

        private void View_Tapped(object sender, EventArgs e)
        {
            if (_isAnimating == true)
            {
                return;
            }

            // Set before the dispatch so that a second tap queued in the meantime is already
            // ignored.
            _isAnimating = true;
            View view = (View)sender;

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    Color oldColor = default(Color);
                    Label labelView = sender as Label;
                    if (labelView != null)
                    {
                        oldColor = labelView.TextColor;
                        labelView.TextColor = Color.Black;
                    }
                    // Each step lasts 1 ms, so the press is almost instant.
                    await view.ScaleTo(0.85, 1, Easing.SinIn);
                    await view.ScaleTo(1.0, 1, Easing.SinIn);
                    if (labelView != null)
                    {
                        labelView.TextColor = oldColor;
                    }
                }
                finally
                {
                    // Reset in finally so a failed animation cannot block all later taps.
                    _isAnimating = false;
                }
            });
        }
    }
}
