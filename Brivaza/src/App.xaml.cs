/*
 * Holds app-wide state (user role, staff ID and one shared database opened from a file in the
 * local application data folder) and picks the first page: firm selection inside a navigation
 * stack when no student ID is stored, otherwise the home master-detail page.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Brivaza
{
    public partial class App : Xamarin.Forms.Application
    {
        public static string User = "Student";
        public static string StaffID = "";
        public static string dbpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Brivaza.db3");

        /// <summary>
        /// Backing field for Database; assigning it directly changes what the property returns.
        /// </summary>
        public static Database database;
        public static Database Database
        {
            get
            {
                // Created once, on first access, from dbpath, then reused.
                if (database == null)
                {
                    database = new Database(dbpath);
                }
                return database;
            }
        }
        public App()
        {
            InitializeComponent();
            // Set before any page is built so that RadioButton controls can be used.
            Device.SetFlags(new[] { "RadioButton_Experimental" });
            // A null ID and an empty ID both count as no stored student.
            if (string.IsNullOrEmpty(SessionHelpers.CurrentStudentsID) == true)
            {
                MainPage = new NavigationPage(new FirmSelectPage(false));
            }
            else
            {
                MainPage = new HomeMasterDetailsPage();
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
