/*
 * Shows the tabbed home page, choosing its opening tab from the stored "MenuName" application
 * property and, on each appearance, titling itself with the last stored school's name and
 * recording that school's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabbedPage : TabbedPage
    {
        public HomeTabbedPage()
        {
            // Runs first so the XAML-declared tabs fill Children before they are indexed below.
            InitializeComponent();          
            if (Application.Current.Properties.ContainsKey("MenuName"))
            {
                var menuname = Application.Current.Properties["MenuName"].ToString();
                // "Profile" opens the second tab and "Notification" the third; other values or a
                // missing key keep the default tab.
                if (menuname== "Profile")
                {
                    this.CurrentPage = Children[1];
                }else if(menuname== "Notification")
                {
                    this.CurrentPage = Children[2];
                }
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //Set Page Title To School Name                
                    List<School> _Schools = await App.Database.GetSchoolAllAsync();
                // The last school in the database list supplies both the upper-cased title and the
                // session's current school ID.
                this.Title = _Schools.LastOrDefault().SchoolName.ToUpperInvariant();
                    SessionHelpers.CurrentSchoolID = _Schools.LastOrDefault().SchoolID;              
        }
    }
}
