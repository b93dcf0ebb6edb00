/*
 * Shows an e-lesson's video links. The constructor collects items that have a link into a
 * LinkID-to-name dictionary, gives the names to the picker and embeds the first linked video in
 * the web view. Picking an entry maps the picker index back to a dictionary key and then to the
 * item with that LinkID, swaps the toolbar button and reloads the embed. The toolbar buttons open
 * ELessonNotePage with the selected item's description or PDF id, using the same index-to-key
 * lookup. ExtractVideoIdFromUri turns a YouTube link into the id placed in the embed address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonLinkPage : ContentPage
    {
        private static readonly Regex regexExtractId = new Regex (@"(?:.+?)?(?:\/v\/|watch\/|\?v=|\&v=|youtu\.be\/|\/v=|^youtu\.be\/)([a-zA-Z0-9_-]{11})+", RegexOptions.Compiled);
        /// <summary>
        /// Hosts compared against the lower-cased authority, so a link on any other host gives no
        /// id even when the pattern would match.
        /// </summary>
        private static readonly string[] validAuthorities = new[] { "youtube.com", "www.youtube.com", "youtu.be", "www.youtu.be" };

        private const string YoutubeLinkRegex = @"(?:.+?)?(?:\/v\/|watch\/|\?v=|\&v=|youtu\.be\/|\/v=|^youtu\.be\/)([a-zA-Z0-9_-]{11})+";
        List<ELessonLinkItem> ELessonLinkItems = new List<ELessonLinkItem> ();
        /// <summary>
        /// Keys are LinkID strings and values are the names shown in the picker; a picker index is
        /// turned back into a key by enumerating this same dictionary, whose Values filled the
        /// picker.
        /// </summary>
        Dictionary<string, string> links = new Dictionary<string, string> ();
        /// <summary>
        /// Stays -1 until the picker reports a selection; the button handlers read -1 as the first
        /// entry.
        /// </summary>
        private int selectedindexid = -1;
        /// <summary>
        /// Both buttons are created once and reused, added to or removed from ToolbarItems as the
        /// selection changes.
        /// </summary>
        ToolbarItem toolbarItemPdf = new ToolbarItem();
        ToolbarItem toolbarItemNotes = new ToolbarItem();
        public ELessonLinkPage (List<ELessonLinkItem> eLessonLinkItems)
        {
            InitializeComponent ();
            ELessonLinkItems = eLessonLinkItems;


            // Items with a null or empty Link are skipped, and a repeated LinkID keeps only its
            // first item's name.
            if (eLessonLinkItems != null && eLessonLinkItems.Count() > 0)
            {
                foreach (var item in eLessonLinkItems)
                {
                    if (item.Link != null && item.Link != "")
                    {
                        if (!links.ContainsKey(item.LinkID.ToString()))
                        {
                            links.Add(item.LinkID.ToString(), item.Name);
                        }


                    }
                }
            }
            // With no linked items, the picker, toolbar and web view are left untouched.
            if (links != null && links.Count > 0)
            {
                pickerYoutube.ItemsSource = links.Values.ToArray();
                // The initial toolbar and video come from the first item with a link, the first
                // entry shown in the picker.
                var firstLink = eLessonLinkItems.First(t => t.Link != null && t.Link != "");
                // Notes take precedence: the PDF button is added only when the description is
                // empty, so at most one button shows.
                if (firstLink.Description != null && firstLink.Description != "")
                {
                    toolbarItemNotes.Text = "Notes";
                    toolbarItemNotes.IconImageSource = "baseline_history_edu_white_18.png";
                    toolbarItemNotes.Clicked += OpenNotes;
                    ToolbarItems.Add(toolbarItemNotes);
                }
                else if (firstLink.PDFID != null && firstLink.PDFID != "")
                {

                    toolbarItemPdf.Text = "PDF";
                    toolbarItemPdf.IconImageSource = "baseline_picture_as_pdf_white_18.png";
                    toolbarItemPdf.Clicked += OpenPDF;
                    ToolbarItems.Add(toolbarItemPdf);

                }

                // The page is a black body with a vertically centred, full-size iframe on
                // YouTube's embed address for the extracted id, with autoplay on.
                HtmlWebViewSource videoUrl = new HtmlWebViewSource();
                videoUrl.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");

                videoUrl.Html = "<html><body style='background-color:black;'>" +
                       "  <div > " +
                       "<iframe style='position: absolute;  left: 0; width: 100%; height: 100%;" +
                                   "top: 50%;-ms-transform: translateY(-50%);" +
                                    "transform: translateY(-50%);'" +
                   " src='https://www.youtube.com/embed/" + ExtractVideoIdFromUri(new Uri(firstLink.Link)) + "?rel=0&modestbranding=1&autohide=1&autoplay=1&showinfo=0'" +

                                         " frameborder='0' allowfullscreen>" +
                                     "</iframe>" +
                        "</div> </body></html>";
                webView.Source = videoUrl;
            }
        }


        public string ExtractVideoIdFromUri(Uri uri)
        {
            try
            {
                // Any exception in this block is swallowed, and the method falls through to return
                // null.
                var builder = new UriBuilder(uri);
                var authority = builder.Uri.Authority.ToLower();
                if (validAuthorities.Contains(authority))
                {
                    var match = regexExtractId.Match(uri.ToString());

                    if (match.Success)
                    {
                        return match.Groups[1].Value;
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }

            // Null means an unlisted host, no match, or an exception.
            return null;
        }
        void OnPickerYoutubeSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            selectedindexid = picker.SelectedIndex;
            if (selectedindexid != -1)
            {

                // Index 2 gives the third dictionary key, for example "42", and the first item
                // whose LinkID is 42 is taken.
                var link = ELessonLinkItems.Where(t => t.LinkID == Convert.ToInt64((links.ElementAt(selectedindexid).Key))).FirstOrDefault();
                // Both buttons are removed before one is re-added, so the toolbar reflects only
                // the newly selected item.
                if (toolbarItemNotes != null)
                {
                    ToolbarItems.Remove(toolbarItemNotes);
                }
                if (toolbarItemPdf != null)
                {
                    ToolbarItems.Remove(toolbarItemPdf);
                }
                if (link.Description != null && link.Description != "")
                {
                    toolbarItemNotes.Text = "Notes";
                    toolbarItemNotes.IconImageSource = "baseline_history_edu_white_18.png";
                    // Unsubscribing first keeps a single handler attached however many times this
                    // item is selected.
                    toolbarItemNotes.Clicked -= OpenNotes;
                    toolbarItemNotes.Clicked += OpenNotes;
                    ToolbarItems.Add(toolbarItemNotes);
                }
                else if (link.PDFID != null && link.PDFID != "")
                {

                    toolbarItemPdf.Text = "PDF";
                    toolbarItemPdf.IconImageSource = "baseline_picture_as_pdf_white_18.png";
                    toolbarItemPdf.Clicked -= OpenPDF;
                    toolbarItemPdf.Clicked += OpenPDF;
                    ToolbarItems.Add(toolbarItemPdf);

                }

                // Same embed page as the constructor, built for the selected item's link.
                HtmlWebViewSource videoUrl = new HtmlWebViewSource();
                videoUrl.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");

                videoUrl.Html = "<html><body style='background-color:black;'>" +
                     " <div> " +
                     "<iframe style='position: absolute;  left: 0; width: 100%; height: 100%;" +
                                 "top: 50%;-ms-transform: translateY(-50%);" +
                                  "transform: translateY(-50%);'  " +
                                "src='https://www.youtube.com/embed/" + ExtractVideoIdFromUri(new Uri(ELessonLinkItems.Where(t => t.LinkID == Convert.ToInt64((links.ElementAt(selectedindexid).Key))).FirstOrDefault().Link)) + "?rel=0&modestbranding=1&autohide=1&autoplay=1&showinfo=0'" +
                               " frameborder='0' allowfullscreen>" +
                        "</iframe>" +
                        "</div> </body></html>";

                webView.Source = videoUrl;
            }


        }
        async void OpenNotes(object sender, EventArgs e)
        {
            // Before any selection the page shows the first entry, so index 0 is used for the
            // lookup.
            if (selectedindexid == -1)
            {
                selectedindexid = 0;
            }
            var link = ELessonLinkItems.Where(t => t.LinkID == Convert.ToInt64((links.ElementAt(selectedindexid).Key))).FirstOrDefault();
            // Type 1 tells ELessonNotePage to show the description as text; OpenPDF passes 2 to
            // load the PDF instead.
            await Navigation.PushAsync(new ELessonNotePage(link.Description, 1));
        }
        async void OpenPDF(object sender, EventArgs e)
        {
            if (selectedindexid == -1)
            {
                selectedindexid = 0;
            }
            var link = ELessonLinkItems.Where(t => t.LinkID == Convert.ToInt64((links.ElementAt(selectedindexid).Key))).FirstOrDefault();
            await Navigation.PushAsync(new ELessonNotePage(link.PDFID, 2));
        }
    }
}
