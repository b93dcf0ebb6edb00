/*
 * An internal class with no state and only an empty constructor.
 */
namespace Brivaza
{    
    class TableItem
    {
        public TableItem()
        {

        }
    }
}
