/*
 * Defines one sqlite-net row for a menu entry: its name, icon, AppMenuId and an IsPermission flag.
 */
using SQLite;

namespace Brivaza
{
    public class Menus
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MenuName { get; set; }

        public string MenuIcon { get; set; }

        public bool IsPermission { get; set; }

        /// <summary>
        /// Stored as text, unlike the integer Id key.
        /// </summary>
        public string AppMenuId { get; set; }
    }
}
