// Stand-in for the phone's launcher (Xamarin.Essentials.Launcher: the served package's portable
// build only throws). It opens nothing: it reports each address it is asked to open.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static event Action<string> Opened;

        public static List<string> OpenedAddresses { get; } = new List<string>();

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri != null && uri.IsAbsoluteUri);

        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());

        public static Task OpenAsync(string uri)
        {
            lock (OpenedAddresses)
                OpenedAddresses.Add(uri);
            Opened?.Invoke(uri);
            return Task.CompletedTask;
        }
    }
}
