/*
 * Supplies an auto-incremented integer primary key, ID, to any sqlite-net entity that derives from
 * it.
 */
using SQLite;

namespace Brivaza
{
    public class BaseItem
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
    }
}
