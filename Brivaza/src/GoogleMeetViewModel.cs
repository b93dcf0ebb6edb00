namespace Brivaza
{
    /// <summary>
    /// One row of GoogleMeetPage: the stored meeting's fields, plus the shown time text and whether
    /// the meeting can be joined now.
    /// </summary>
    public class GoogleMeetViewModel : GoogleMeetings
    {
        public string Time { get; set; }
        public bool IsVisible { get; set; }
    }
}
