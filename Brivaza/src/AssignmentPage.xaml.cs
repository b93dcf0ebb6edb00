/*
 * Lets a student choose homework, activity or project, fetches that type's assignments through
 * WebApi and lists them, and opens a detail page when a row is tapped. Choosing in the picker
 * writes the type key ("1", "2" or "3") into lblType, and the Get button reads that label, not the
 * picker. The fetch handler builds one StudentAssignmentViewModel per result from the fields of
 * the chosen type. It saves the key in listType, so a tapped row opens with the key its list was
 * built from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brivaza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentPage : ContentPage
    {
        // 1 - HomeWork, 2 - Activity, 3 - Project
        Dictionary<string, string> modes = new Dictionary<string, string>()
        {
            { "1", "HomeWork" },
            { "2", "Activity" },
            { "3", "Project" }
        };
        // The type key of the listed items, kept apart from the picker, which may change after Get.
        string listType = "";
        public AssignmentPage()
        {
            InitializeComponent();
            activityLoader.IsVisible = false;
            // Picker items come from modes.Values, which enumerates in the same order as the
            // key/value pairs that ElementAt walks in OnPickerTypeSelectedIndexChanged, so picker
            // index N maps back to its own key.
            pickerType.ItemsSource = modes.Values.ToArray();
            btnGetAssignments.Clicked += BtnGetAssignments_Clicked;
            listView.ItemSelected += ListView_ItemSelected; ;
            lblNoData.IsVisible = false;
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem back to null after navigating raises ItemSelected again with a
            // null item, and this return ends that second call.
            if (e.SelectedItem == null)
                return;

            var item = (StudentAssignmentViewModel)e.SelectedItem;
            // The type key of the list is passed so the detail page reads the same homework,
            // activity or project fields.
            await Navigation.PushAsync(new AssignmentDetailPage(item, listType));
            ((ListView)sender).SelectedItem = null;
        }

        private void OnPickerTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = ((Picker)sender).SelectedIndex;

            // An index of -1 means nothing is selected, and lblType keeps its previous key; for
            // example, index 1 writes "2", the Activity key.
            if (selectedIndex != -1)
            {
                lblType.Text = modes.ElementAt(selectedIndex).Key;
            }
        }

        private async void BtnGetAssignments_Clicked(object sender, EventArgs e)
        {
            // The old rows are cleared first, so they do not stay on screen while loading or after
            // an empty result.
            listView.ItemsSource = null;

            // A null, blank or "0" label counts as no type chosen.
            if (lblType.Text != null && lblType.Text.Trim() != "" && lblType.Text.Trim() != "0")
            {
                activityLoader.IsVisible = true;
                lblNoData.IsVisible = false;
                var results = await WebApi.GetAssignmentOfStudents(lblType.Text, "");
                if(results != null && results.results != null && results.results.Count() > 0)
                {
                    listView.ItemsSource = (from t in results.results
                                            select new StudentAssignmentViewModel
                                            {
                                                // Each ternary chooses by key: "1" takes homework
                                                // fields, "2" activity fields, and any other key
                                                // project fields. Description, Comments, MarkORGrade
                                                // and Remarks come from the last attach master of
                                                // that type, and the student path from its last
                                                // attach detail. The null-conditional chain gives
                                                // null when a collection is null or has no items.
                                                // StatusColor is green only for a status of exactly
                                                // "Submitted" and red for anything else.
                                                Title = t.Title,
                                                Homework = (lblType.Text == "1" ? t.Homework : (lblType.Text == "2" ? t.Activity : t.Project)),
                                                HWMasterID = (lblType.Text == "1" ? t.HWMasterID : (lblType.Text == "2" ? t.ActivityMasterID : t.ProjectMasterID)),
                                                PostedBy = "Posted By : " + t.ModifiedBy,
                                                PostedOn = "Posted On : " + t.ModifiedOn.ToString("dd/MM/yyyy"),
                                                Subject = "Subject : " + t.SubjectID,
                                                Link = "Link : " + t.Link,
                                                Description = (lblType.Text == "1" ? t.StudentHomeworkAttachMasters?.LastOrDefault()?.Description :
                                                                (lblType.Text == "2" ? t.StudentActivityAttachMasters?.LastOrDefault()?.Description : t.StudentProjectAttachMasters?.LastOrDefault()?.Description)),
                                                Comments = (lblType.Text == "1" ? t.StudentHomeworkAttachMasters?.LastOrDefault()?.Comments :
                                                                (lblType.Text == "2" ? t.StudentActivityAttachMasters?.LastOrDefault()?.Comments : t.StudentProjectAttachMasters?.LastOrDefault()?.Comments)),
                                                MarkORGrade = (lblType.Text == "1" ? t.StudentHomeworkAttachMasters?.LastOrDefault()?.MarkORGrade :
                                                                (lblType.Text == "2" ? t.StudentActivityAttachMasters?.LastOrDefault()?.MarkORGrade : t.StudentProjectAttachMasters?.LastOrDefault()?.MarkORGrade)),
                                                Remarks = (lblType.Text == "1" ? t.StudentHomeworkAttachMasters?.LastOrDefault()?.Remarks :
                                                                (lblType.Text == "2" ? t.StudentActivityAttachMasters?.LastOrDefault()?.Remarks : t.StudentProjectAttachMasters?.LastOrDefault()?.Remarks)),
                                                StudentAttachmentPath = (lblType.Text == "1" ? t.StudentHomeworkAttachMasters?.LastOrDefault()?.StudentHomeworkAttachDetails?.LastOrDefault()?.AttachmentPath :
                                                                (lblType.Text == "2" ? t.StudentActivityAttachMasters?.LastOrDefault()?.StudentActivityAttachDetails?.LastOrDefault()?.AttachmentPath : t.StudentProjectAttachMasters?.LastOrDefault()?.StudentProjectAttachDetails?.LastOrDefault()?.AttachmentPath)),
                                                AttachmentPath = (lblType.Text == "1" ? t.HomeworkAttachDetails?.LastOrDefault()?.AttachmentPath :
                                                                (lblType.Text == "2" ? t.ActivityAttachDetails?.LastOrDefault()?.AttachmentPath : t.ProjectAttachDetails?.LastOrDefault()?.AttachmentPath)),
                                                Status = t.Status,
                                                StatusColor = (t.Status == "Submitted" ? "#008000" : "#FF0000")
                                            }).ToList();
                    // listType changes only after a list is filled, so a fetch with no results
                    // keeps the earlier key even though the list was cleared.
                    listType = lblType.Text;
                    listView.IsVisible = true;
                    activityLoader.IsVisible = false;
                }
                else
                {
                    // Only the loader and the no-data label change here, and listView keeps its
                    // current visibility with an empty source.
                    activityLoader.IsVisible = false;
                    lblNoData.IsVisible = true;
                }
            }
            else
            {
                // Reached when no type key has been set through the picker.
                await this.DisplayAlert("Required", "Please select a type", "Cancel");
            }
        }
    }
}
