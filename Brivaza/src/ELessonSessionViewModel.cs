/*
 * Carries one e-lesson session's display data: its name, three counts held as strings, an upload
 * ID, and staff, subject and chapter names.
 */
namespace Brivaza
{
    public class ElessonSessionViewModel
    {
        public string SessionName { get; set; }
        public string VideoAudioCount { get; set; }
        public string LinkCount { get; set; }
        public string ExerciseCount { get; set; }
        public string UploadID { get; set; }

        public string StaffName { get; set; }
        public string SubjectName { get; set; }
        public string ChapterName { get; set; }
    }
}
