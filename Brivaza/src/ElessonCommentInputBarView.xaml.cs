/*
 * Code-behind for a comment input bar: on iOS the bar's height tracks the text input's height, and
 * completing input runs the send command of the view model two parents up, then refocuses and
 * clears the input.
 */
using Xamarin.Forms;
using Brivaza.Controls;
using System;

namespace Brivaza
{
    public partial class ElessonCommentInputBarView : ContentView
    {


        public ElessonCommentInputBarView()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == "iOS")
            {
                // One-way binding, so the bar's height follows the input's Height whenever the
                // input resizes.
                SetBinding(HeightRequestProperty, new Binding("Height", BindingMode.OneWay, source: chatTextInput));
            }
        }

        public void Handle_Completed(object sender, EventArgs e)
        {

            // The grandparent's BindingContext must be an ElessonCommentViewModel, or viewModel is null
            // and the next line throws.
            var viewModel = Parent.Parent.BindingContext as ElessonCommentViewModel;            
            viewModel.OnSendCommand.Execute(null);
            // The input is refocused, then cleared, leaving it ready for the next comment.
            chatTextInput.Focus();
            chatTextInput.Text = string.Empty;

        }

        public void UnFocusEntry()
        {
            chatTextInput?.Unfocus();
        }

    }
}
