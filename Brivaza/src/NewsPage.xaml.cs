/*
 * Lists news records from the local database and opens a detail page for the tapped item. On each
 * appearance the list is first filled from stored records, then GlobalFunctions.NewsDetails runs
 * and, if it returns true, the records are read again and rebound with the same sort and mapping.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPage : ContentPage
    {
        public NewsPage()
        {
            InitializeComponent();
            listView.ItemSelected += ListView_ItemSelected;
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null after navigation raises this event again with a null
            // item, and this return ignores that second call.
            if (e.SelectedItem == null)
            {
                return;
            }
            else
            {
                NewsViewModel news = (NewsViewModel)e.SelectedItem;
                // Selection is cleared only after the push completes, so a later tap on the same
                // row still counts as a new selection.
                await Navigation.PushAsync(new NewsDetailsPage(news));
                ((ListView)sender).SelectedItem = null;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var records = await App.Database.GetNewsDetailsAllAsync();
            if (records != null && records.Count() > 0)
            {
                // Rows run from oldest CreatedOn, with ties broken by ExpireOn and then Priority.
                // A null or empty result leaves the current ItemsSource unchanged.
                listView.ItemsSource = records.OrderBy(t => t.CreatedOn).ThenBy(t => t.ExpireOn).ThenBy(t=>t.Priority).Select(t => new NewsViewModel()
                {
                    Title = t.Heading,
                    CreatedAt = t.CreatedOn.ToShortDateString(),
                    Description = t.Subheading,
                    News = t.News,
                    ExpiryOn = t.ExpireOn.ToShortDateString(),
                    Id = t.Id
                }).ToList();
            }
            // Only a true result triggers the second database read; otherwise the list filled
            // above stays as it is.
            var result = await GlobalFunctions.NewsDetails(3);
            if (result)
            {
                records = await App.Database.GetNewsDetailsAllAsync();
                if (records != null && records.Count() > 0)
                {
                    listView.ItemsSource = records.OrderBy(t => t.CreatedOn).ThenBy(t => t.ExpireOn).ThenBy(t=>t.Priority).Select(t => new NewsViewModel()
                    {
                        Title = t.Heading,
                        CreatedAt = t.CreatedOn.ToShortDateString(),
                        Description = t.Subheading,
                        News = t.News,
                        ExpiryOn = t.ExpireOn.ToShortDateString(),
                        Id = t.Id
                    }).ToList();
                }
            }
        }
    }

    /// <summary>
    /// One display row, with dates already turned into short date strings.
    /// </summary>
    public class NewsViewModel
    {
        public string Title { get; set; }

        public string CreatedAt { get; set; }

        public string Description { get; set; }

        public string News { get; set; }

        public string ExpiryOn { get; set; }

        public long Id { get; set; }
    }

}
