/*
 * Plays e-lesson videos from a list of upload items and shows a Notes or PDF toolbar button for
 * the current item. The constructor maps each distinct item ID to its name, fills the picker with
 * those names, and points the player at the first item's file. Picking an entry finds the item
 * through the key at the same position, swaps the video source and rebuilds the button.
 * selectedindexid is shared by the picker handler and both button handlers, which treat "nothing
 * picked yet" as the first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ELessonVideoPage : ContentPage
    {
        /// <summary>
        /// Holds the items passed to the constructor; each handler searches it by ID to find the
        /// item behind a picker position.
        /// </summary>
        private List<UploadMaterialItem> UploadMaterialItems = new List<UploadMaterialItem>();
        /// <summary>
        /// Maps an item ID, as text, to the item's name; its values fill the picker, so a picker
        /// index is also a position among these keys.
        /// </summary>
        private Dictionary<string, string> videoslink = new Dictionary<string, string>();

        /// <summary>
        /// Stays -1 until the picker reports a selection.
        /// </summary>
        private int selectedindexid = -1;
        /// <summary>
        /// Both toolbar items are created once and reused, so they are removed and re-added rather
        /// than replaced on each selection.
        /// </summary>
        ToolbarItem toolbarItemPdf = new ToolbarItem();
        ToolbarItem toolbarItemNotes = new ToolbarItem();
        public ELessonVideoPage(List<UploadMaterialItem> uploadMaterialItems)
        {
            InitializeComponent();
            string videoDescription = "";
            UploadMaterialItems = uploadMaterialItems;
            videoslink.Clear();
            uploadMaterialItems.ForEach(x =>
            {
                // Only the first item with a given ID gets an entry; for example, two items with
                // ID 7 give one picker entry, named after the first.
                if (!(videoslink.ContainsKey(x.ID.ToString())))
                    videoslink.Add(x.ID.ToString(), x.Name);
                videoDescription = videoDescription + "\r\n\r\n" + x.Description;
            });
            if (videoslink.Count > 0)
            {
                pickerVideo.ItemsSource = videoslink.Values.ToArray();
                // Notes takes priority: an item with both a description and a PDFID shows only the
                // Notes button.
                if (uploadMaterialItems.FirstOrDefault().Description != null && uploadMaterialItems.FirstOrDefault().Description != "")
                {
                    toolbarItemNotes.Text = "Notes";
                    toolbarItemNotes.IconImageSource = "baseline_history_edu_white_18.png";
                    toolbarItemNotes.Clicked += OpenNotes;
                    ToolbarItems.Add(toolbarItemNotes);
                }
                else if (uploadMaterialItems.FirstOrDefault().PDFID != null && uploadMaterialItems.FirstOrDefault().PDFID != "")
                {
                    toolbarItemPdf.Text = "PDF";
                    toolbarItemPdf.IconImageSource = "baseline_picture_as_pdf_white_18.png";
                    toolbarItemPdf.Clicked += OpenPDF;
                    ToolbarItems.Add(toolbarItemPdf);

                }

                // The file URL is the current school URL, then "/Uploads/Elesson/", then the
                // item's Aud_VidID.
                videoplayer.Source = VideoSource.FromUri(SessionHelpers.CurrentSchoolUrl + "/Uploads/Elesson/" + UploadMaterialItems.FirstOrDefault().Aud_VidID);
            }
        }


        private void OnPickerVideoSelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            selectedindexid = picker.SelectedIndex;
            if (selectedindexid != -1)
            {
                // Turns the picker index into the key at that position, then into the matching
                // item; with keys "12" and "15", index 1 finds the item with ID 15.
                var selectedItem = UploadMaterialItems.Where(t => t.ID == Convert.ToInt64(videoslink.ElementAt(selectedindexid).Key)).FirstOrDefault();

                videoplayer.Source = VideoSource.FromUri(SessionHelpers.CurrentSchoolUrl + "/Uploads/Elesson/" + selectedItem.Aud_VidID);
                // Both buttons are removed first, so at most one shows after the new item is
                // checked.
                if (toolbarItemNotes != null)
                {
                    ToolbarItems.Remove(toolbarItemNotes);
                }
                if (toolbarItemPdf != null)
                {
                    ToolbarItems.Remove(toolbarItemPdf);
                }
                if (selectedItem.Description != null && selectedItem.Description != "")
                {
                    toolbarItemNotes.Text = "Notes";
                    toolbarItemNotes.IconImageSource = "baseline_history_edu_white_18.png";
                    // Unsubscribing before subscribing leaves exactly one handler, even though the
                    // same item was already wired in the constructor or a previous selection.
                    toolbarItemNotes.Clicked -= OpenNotes;
                    toolbarItemNotes.Clicked += OpenNotes;
                    ToolbarItems.Add(toolbarItemNotes);
                }
                else if (selectedItem.PDFID != null && selectedItem.PDFID != "")
                {
                    toolbarItemPdf.Text = "PDF";
                    toolbarItemPdf.IconImageSource = "baseline_picture_as_pdf_white_18.png";
                    toolbarItemPdf.Clicked -= OpenPDF;
                    toolbarItemPdf.Clicked += OpenPDF;
                    ToolbarItems.Add(toolbarItemPdf);
                }
            }
        }

        private async void OpenNotes(object sender, System.EventArgs e)
        {
            // Before any selection the player shows the first item, so index 0 matches what is on
            // screen.
            if (selectedindexid == -1)
            {
                selectedindexid = 0;
            }
            var selectedItem = UploadMaterialItems.Where(t => t.ID == Convert.ToInt64(videoslink.ElementAt(selectedindexid).Key)).FirstOrDefault();
            // Passes the description with 1, while OpenPDF passes the PDF ID with 2.
            await Navigation.PushAsync(new ELessonNotePage(selectedItem.Description, 1));

        }

        private async void OpenPDF(object sender, System.EventArgs e)
        {
            if (selectedindexid == -1)
            {
                selectedindexid = 0;
            }
            // Uses the same position-to-ID lookup as OpenNotes.
            var selectedItem = UploadMaterialItems.Where(t => t.ID == Convert.ToInt64(videoslink.ElementAt(selectedindexid).Key)).FirstOrDefault();
           await Navigation.PushAsync(new ELessonNotePage(selectedItem.PDFID, 2));
        }

    }
}
