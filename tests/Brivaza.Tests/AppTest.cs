using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Brivaza.Host;
using Xamarin.Forms;
using Xunit;

namespace Brivaza.Tests
{
    /// <summary>
    /// Starts App on the console phone of host/ against the server stand-in, as a user would.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly StringWriter Output = new StringWriter();
        protected readonly Phone Phone;

        protected AppTest()
        {
            Server.Start();
            Phone = new Phone(Output);
        }

        public void Dispose() => Phone.Stop();

        /// <summary>Starts the app with no one signed in: FirmSelectPage.</summary>
        protected void StartSignedOut()
        {
            SessionHelpers.CurrentStudentsID = "";
            Phone.Start(() => new App());
        }

        /// <summary>Finds the school and signs in as the seed's parent: the dashboard.</summary>
        protected void SignIn()
        {
            StartSignedOut();
            LogIn();
        }

        /// <summary>From FirmSelectPage, finds the school and signs in as user: the dashboard.</summary>
        protected void LogIn(string user = "parent1")
        {
            Phone.Type("tbxFirm", "demo");
            Phone.Tap("btnVerify");
            Phone.Type("tbxUsername", user);
            Phone.Type("tbxPassword", "pass123");
            Phone.Tap("btnLogin");
            Assert.IsType<DashboardPage>(Phone.Screen());
        }

        /// <summary>Signs in, then taps a dashboard tile.</summary>
        protected void OpenTile(string title)
        {
            SignIn();
            Phone.Tap(title);
        }

        protected string Show() => Phone.Show();

        /// <summary>Waits, within a bound, for an async handler's visible result.</summary>
        protected void WaitFor(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "timed out; the screen:\n" + Show());
                Thread.Sleep(50);
                Phone.Pump();
            }
        }

        /// <summary>The pending alert's title, which is then answered.</summary>
        protected string AlertTitle()
        {
            Assert.NotNull(Phone.PendingDialog);
            string title = Phone.PendingDialog.Title;
            Phone.Answer("");
            return title;
        }
    }
}
