using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Brivaza
{
    /// <summary>
    /// BindingContext of ELessonCommentPage: the lesson's comments and the input bar's text. No
    /// server call saves a comment, so sending adds it to the shown list only.
    /// </summary>
    public class ElessonCommentViewModel : INotifyPropertyChanged
    {
        string textToSend;

        public ObservableCollection<ELessonCommentItem> Comments { get; }

        public string TextToSend
        {
            get => textToSend;
            set { textToSend = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextToSend))); }
        }

        public ICommand OnSendCommand { get; }

        public ElessonCommentViewModel(List<ELessonCommentItem> comments)
        {
            Comments = new ObservableCollection<ELessonCommentItem>(comments ?? new List<ELessonCommentItem>());
            // The input bar runs this twice per tap (its Command binding, then its Tapped handler);
            // the text is cleared after the first run, so the second adds nothing.
            OnSendCommand = new Command(async () =>
            {
                string text = TextToSend;
                if (string.IsNullOrWhiteSpace(text))
                    return;
                TextToSend = string.Empty;
                Students student = await App.Database.GetStudentByIdAsync(SessionHelpers.CurrentStudentsID);
                Comments.Add(new ELessonCommentItem
                {
                    Query = text.Trim(),
                    StudentID = SessionHelpers.CurrentStudentsID,
                    StudentName = student?.Name,
                    sendby = student?.Name,
                    UploadID = Comments.Count > 0 ? Comments[0].UploadID : 0
                });
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
