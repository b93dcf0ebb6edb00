/*
 * Defines an sqlite-net row for a received push notification: title, body, send time and
 * StudentID.
 */
using System;
using SQLite;

namespace Brivaza
{
    public class PushNotificationMessages
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Kept separate from the local Id key, which sqlite-net assigns on insert.
        /// </summary>
        public long PushNotificationMessageID { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }

        public DateTime SendAt { get; set; }

        public string StudentID { get; set; }
    }
}
