/*
 * On each appearance, loads every stored push message and keeps those whose StudentID matches the
 * session. It sorts them by SendAt, newest first, and shows them, or shows the no-data label when
 * none match. Any exception leaves the earlier list on screen.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    /// <summary>
    /// Third tab of HomeTabbedPage: the push messages stored for the current student, newest first.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // Clearing the selection keeps a tapped row from staying highlighted. The null check
            // stops the event this clearing raises again.
            listView.ItemSelected += (sender, e) => { if (e.SelectedItem != null) ((ListView)sender).SelectedItem = null; };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The filter runs in memory after loading every student's messages.
                var messages = (await App.Database.GetPushNotificationMessagesAllAsync())
                    .Where(t => t.StudentID == SessionHelpers.CurrentStudentsID)
                    .OrderByDescending(t => t.SendAt).ToList();
                listView.ItemsSource = messages;
                // Exactly one of the list and the label is visible.
                listView.IsVisible = messages.Count > 0;
                lblNoData.IsVisible = messages.Count == 0;
            }
            catch (Exception)
            {
            }
        }
    }
}
