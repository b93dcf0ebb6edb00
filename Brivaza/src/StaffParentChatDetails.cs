/*
 * Defines an sqlite-net row for a single chat message. It records the sender, the time, the read
 * state and whether this side sent it.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class StaffParentChatDetails
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Holds a StaffParentChatMasterId value. No foreign key attribute is declared, so
        /// sqlite-net enforces no link to another table.
        /// </summary>
        public long StaffParentChatMasterId { get; set; }

        public long MessegeDetailsID { get; set; }

        public long MessegeID { get; set; }

        public string Sender { get; set; }

        public DateTime MessageDate { get; set; }

        public bool IsRead { get; set; }

        /// <summary>
        /// Recorded per message, apart from the Sender text.
        /// </summary>
        public bool IsSender { get; set; }

        public string Message { get; set; }
    }
}
