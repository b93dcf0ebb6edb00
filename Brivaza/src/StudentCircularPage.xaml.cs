/*
 * Shows the circulars for the current academic year and student class, first from the local
 * database and then again after a sync call that may refresh it, and opens their links or files
 * through the system launcher. OnAppearing drives the whole flow, reading the year and class IDs
 * from SessionHelpers and switching visibility among the loader, the list and the no-data label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brivaza
{
    public partial class StudentCircularPage : ContentPage
    {
        /// <summary>
        /// A new Command is built each time this property is read, and its string parameter is
        /// passed straight to Launcher.OpenAsync.
        /// </summary>
        public ICommand TapCommand => new Command<string>(async (url) => await Launcher.OpenAsync(url));

        public StudentCircularPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // The loader stays visible until a non-empty list is bound or an exception is
                // caught.
                activityLoader.IsVisible = true;

                List<StudentCircular> objStudCircularList = await App.Database.GetStudentCircularAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID);

                // Binding the cached rows first lets the page show stored circulars while the sync
                // call below is still awaited.
                if (objStudCircularList != null && objStudCircularList.Count() > 0)
                {
                    // Dates are formatted as two-digit day, two-digit month and four-digit year
                    // joined by slashes, and each visibility flag is true only for a non-null,
                    // non-empty value, so a whitespace-only link or path still counts as present.
                    listView.ItemsSource = objStudCircularList.Select(t => new StudentCircularViewModel()
                    {
                        Title = t.Title,
                        Circular = t.Circular,
                        CircularFile = t.FilePath,
                        CircularLink = t.Link,
                        PostedBy = t.ModifiedBy,
                        PostedOn = t.ModifiedOn.ToString("dd/MM/yyyy"),
                        IsLinkVisible = t.Link != null && t.Link != "" ? true : false,
                        IsFileVisible = t.FilePath != null && t.FilePath != "" ? true : false
                    }).ToList();

                    activityLoader.IsVisible = false;
                }

                bool blnResult = await GlobalFunctions.StudentCircular(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID);

                // This condition holds for either result, so the database is read again whether or
                // not the sync reports success.
                if (blnResult == true || blnResult == false)
                {
                    objStudCircularList = await App.Database.GetStudentCircularAllByIdAsync(SessionHelpers.CurrentAcademicYearID, SessionHelpers.CurrentStudentClassID);

                    if (objStudCircularList != null && objStudCircularList.Count() > 0)
                    {
                        listView.ItemsSource = objStudCircularList.Select(t => new StudentCircularViewModel()
                        {
                            Title = t.Title,
                            Circular = t.Circular,
                            CircularFile = t.FilePath,
                            CircularLink = t.Link,
                            PostedBy = t.ModifiedBy,
                            PostedOn = t.ModifiedOn.ToString("dd/MM/yyyy"),
                            IsLinkVisible = t.Link != null && t.Link != "" ? true : false,
                            IsFileVisible = t.FilePath != null && t.FilePath != "" ? true : false
                        }).ToList();
                        activityLoader.IsVisible = false;
                        listView.IsVisible = true;
                        lblNoData.IsVisible = false;
                    }
                    else
                    {
                        // A null or empty reload hides the list even when cached rows were bound
                        // above.
                        activityLoader.IsVisible = false;
                        listView.IsVisible = false;
                        lblNoData.IsVisible = true;
                        return;
                    }
                }
            }
            catch (Exception EX)
            {
                // Any exception from the database read, the sync call or the binding ends here,
                // and the list keeps whatever it last showed.
                activityLoader.IsVisible = false;
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }

        }

        /// <summary>
        /// Invoked when the gesture recognizer is tapped.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="args">Contains the event data.</param>
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // Opens the URI defined in the ClassId property.
            await Launcher.OpenAsync(new Uri(((Label)sender).ClassId));
        }
    }
}
