using System;
using System.IO;
using System.Runtime.InteropServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brivaza
{
    /// <summary>
    /// App-wide addresses and device helpers.
    /// </summary>
    public static class CGlobal
    {
        /// <summary>
        /// The central web API, used before any school is chosen. The BRIVAZA_API_URL setting
        /// points it elsewhere.
        /// </summary>
        public static string website_url_api = Environment.GetEnvironmentVariable("BRIVAZA_API_URL") ?? "http://127.0.0.1:5080";

        /// <summary>
        /// The live-class server; the BRIVAZA_LIVECLASS_URL setting points it elsewhere.
        /// </summary>
        public static string liveclass_url = Environment.GetEnvironmentVariable("BRIVAZA_LIVECLASS_URL") ?? "https://liveclass.example";

        public static string GetDeviceInfo(string key)
        {
            switch (key)
            {
                case "DeviceType": return "Physical";
                case "DeviceIdiom": return Device.Idiom.ToString();
                case "DeviceManufacturer": return RuntimeInformation.OSDescription;
                case "DeviceModel": return RuntimeInformation.OSArchitecture.ToString();
                case "DeviceName": return Environment.MachineName;
                case "DevicePlatform": return Device.RuntimePlatform;
                case "DeviceVersion": return Environment.OSVersion.VersionString;
                default: return "";
            }
        }

        /// <summary>
        /// Saves the report under the app's Reports folder and asks the launcher to open it.
        /// </summary>
        public static void LoadAndDisplayPDF(byte[] pdf, string fileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Reports");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            File.WriteAllBytes(path, pdf);
            Launcher.OpenAsync(new Uri(path));
        }

        public static WebViewSource GetLoaderSource()
        {
            return new HtmlWebViewSource
            {
                Html = "<html><body style='margin:0'><div style='width:40px;height:40px;border:5px solid #ddd;" +
                    "border-top-color:#0F7CB7;border-radius:50%;animation:s 1s linear infinite'></div>" +
                    "<style>@keyframes s{to{transform:rotate(360deg)}}</style></body></html>"
            };
        }
    }
}
