/*
 * Defines the row of an sqlite-net table of events, in which each row gets its own
 * auto-incremented Id apart from the EventID value it stores.
 */
using System;
using SQLite;


namespace Brivaza
{
    public class Events
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int EventID { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Nullable, so an event can be stored without a start or end date.
        /// </summary>
        public DateTime? Fromdate { get; set; }

        public string EventName { get; set; }

        public DateTime? Todate { get; set; }
    }
}
