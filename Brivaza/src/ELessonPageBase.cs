namespace Brivaza
{
    /// <summary>
    /// Shared base of the e-lesson pages; it holds nothing yet.
    /// </summary>
    public static class ELessonPageBase
    {
    }
}
