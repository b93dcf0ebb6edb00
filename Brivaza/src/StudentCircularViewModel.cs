/*
 * Holds display values for one circular; every property is a plain settable value with no logic or
 * validation.
 */
namespace Brivaza
{
    public class StudentCircularViewModel
    {
        public string Title { get; set; }
        public string PostedBy { get; set; }
        public string PostedOn { get; set; }
        public string Circular { get; set; }
        public string CircularLink { get; set; }
        public string CircularFile { get; set; }
        /// <summary>
        /// These flags are set separately from CircularLink and CircularFile; nothing here derives
        /// one from the other.
        /// </summary>
        public bool IsLinkVisible { get; set; }
        public bool IsFileVisible { get; set; }
    }
}
