/*
 * Shows one student assignment and lets the student upload a picked photo as their submission. The
 * constructor fills the labels from the view model and hides the attachment and link labels when
 * they are empty. It also hides the upload and submit frames unless the status is "Not Done".
 * PickPhoto_Clicked stores the chosen photo in _mediaFile, which BtnSubmit_Clicked then posts to
 * the school's upload endpoint before passing the server's reply on to
 * WebApi.PostAssignmentOfStudent. The tap handlers open each comma-separated attachment name as a
 * URL under the school's address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Brivaza
{	
	public partial class AssignmentDetailPage : ContentPage
	{
        /// <summary>
        /// Set only by PickPhoto_Clicked, so a photo has to be picked before submitting.
        /// </summary>
        private MediaFile _mediaFile;
        /// <summary>
        /// "1" selects the homework folder, "2" the activity folder, and any other value the
        /// project folder. The upload path and the student attachment links both branch on it in
        /// the same way.
        /// </summary>
        string type_id = "1";

        public AssignmentDetailPage (StudentAssignmentViewModel assignmentViewModel, string typeid)
		{
            InitializeComponent ();
            type_id = typeid;
            lblTitle.Text = assignmentViewModel.Title;
            lblSubject.Text = assignmentViewModel.Subject;
            lblPostedBy.Text = assignmentViewModel.PostedBy;
            lblPostedOn.Text = assignmentViewModel.PostedOn;
            lblHomework.Text = assignmentViewModel.Homework;
            txtHWMasterID.Text = assignmentViewModel.HWMasterID;
            txtComments.Text = assignmentViewModel.Comments;
            txtDescription.Text = assignmentViewModel.Description;
            lblLink.Text = assignmentViewModel.Link;
            // ClassId carries the comma-separated file names that the tap handlers turn into URLs.
            lblFilepath.ClassId = assignmentViewModel.AttachmentPath;
            lblFilepathStudent.ClassId = assignmentViewModel.StudentAttachmentPath;
            if (assignmentViewModel.AttachmentPath == "" || assignmentViewModel.AttachmentPath == null)
            {
                lblFilepath.IsVisible = false;
            }
            if(assignmentViewModel.StudentAttachmentPath == "" || assignmentViewModel.StudentAttachmentPath == null)
            {
                lblFilepathStudent.IsVisible = false;
            }
            if(assignmentViewModel.Link == "" || assignmentViewModel.Link == null)
            {
                lblLink.IsVisible = false;
            }
            // The comparison is exact, so any other status, including a different letter case,
            // hides both upload and submit.
            if(assignmentViewModel.Status!="Not Done")
            {
                frameUploadFile.IsVisible = false;
                frameSubmit.IsVisible = false;
            }
            btnSubmit.Clicked += BtnSubmit_Clicked;
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If any of the three fields is empty, the click does nothing and shows no alert.
                if(txtHWMasterID.Text != "" && txtComments.Text != "" && txtDescription.Text != "")
                {
                    using var multipartFormDataContent = new MultipartFormDataContent();
                    Dictionary<string, string> postData = new Dictionary<string, string>();
                    postData.Add("SchoolID", SessionHelpers.CurrentSchoolID);
                    postData.Add("Extension", Path.GetExtension(_mediaFile.Path));
                    if (type_id == "1")
                    {
                        postData.Add("PathToSave", "/Uploads/Student/StudentHomeworks/");
                    }
                    else if (type_id == "2")
                    {
                        postData.Add("PathToSave", "/Uploads/Student/StudentActivity/");
                    }
                    else
                    {
                        postData.Add("PathToSave", "/Uploads/Student/StudentProject/");
                    }
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(postData);

                      // The part is named "file", and the picked photo's full path is sent as its
                      // quoted file name.
                      multipartFormDataContent.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + _mediaFile.Path + "\"");
                    multipartFormDataContent.Add(formContent);
                    using var streamingClient = new HttpClient();
                    string requestUri = SessionHelpers.CurrentSchoolUrl + "/api/FileUploadApp";
                    var res = await streamingClient.PostAsync(requestUri, multipartFormDataContent); string response = await res.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                    // The reply loses two characters at each end: a 12-character reply keeps the 8
                    // characters from index 2 through 9, and that text is passed on as the saved
                    // file reference.
                    await WebApi.PostAssignmentOfStudent(txtComments.Text.Trim(),txtDescription.Text.Trim(),response.Substring(2,response.Length-4),txtHWMasterID.Text.Trim(), type_id,"");
                }
            }
            catch(Exception)
            {
                // No picked photo, a failed upload or a short reply: nothing was submitted.
                await DisplayAlert("Something went wrong", "Please try again after sometime", "Okay");
            }
            
        }

        private async void PickPhoto_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("No PickPhoto", ":( No PickPhoto available.", "OK");
                return;
            }
            // Cancelling the picker returns null, which overwrites any photo picked earlier.
            var file = await CrossMedia.Current.PickPhotoAsync();

            _mediaFile = file;
            if (_mediaFile == null)
                return;
        }
        async void OnTapGestureRecognizerTappedStudentAttachment(object sender, EventArgs args)
        {
            // "a.pdf, b.jpg" yields two trimmed names, and each one is opened in turn, waiting for
            // the previous launch to finish.
            string[] listitems = ((Label)sender).ClassId.Split(',');
            foreach (var item in listitems)
            {
                await Launcher.OpenAsync(new Uri(SessionHelpers.CurrentSchoolUrl + (type_id == "1" ? "/Uploads/Student/StudentHomeworks/" : type_id == "2" ? "/Uploads/Student/StudentActivity/" : "/Uploads/Student/StudentProject/") + item.Trim()));
            }
              
        }
        async void OnTapGestureRecognizerTappedAttachment(object sender, EventArgs args)
        {
            string[] listitems = ((Label)sender).ClassId.Split(',');
            foreach (var item in listitems)
            {
                // Teacher attachments always use this one folder, whatever type_id holds.
                await Launcher.OpenAsync(new Uri(SessionHelpers.CurrentSchoolUrl + "/Uploads/HomeworkAttachMaster/" + item.Trim()));
            }
        }
    }
}
