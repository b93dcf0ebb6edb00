/*
 * Plain data holder pairing a title string with an icon string.
 */
using SQLite;
namespace Brivaza
{
    public class MasterPageList
    {
        public string Title { get; set; }
        public string Icon { get; set; }
    }

}
