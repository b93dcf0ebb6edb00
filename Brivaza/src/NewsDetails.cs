/*
 * Defines an sqlite-net row for a news item. The row holds its text, priority, expiry and creation
 * times, and separate flags for the staff, student and parent audiences.
 */
using SQLite;
using System;

namespace Brivaza
{
    public class NewsDetails
    {
        /// <summary>
        /// A long key, so the auto-incremented row count is not limited to the int range.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string Heading { get; set; }

        public string Subheading { get; set; }

        public string News { get; set; }

        public DateTime ExpireOn { get; set; }

        public int Priority { get; set; }

        public bool Isdeleted { get; set; }

        /// <summary>
        /// These three flags are independent, so one item can be marked for several audiences at
        /// once.
        /// </summary>
        public bool IsStaff { get; set; }

        public bool IsStudent { get; set; }

        public bool IsParent { get; set; }

        public DateTime CreatedOn { get; set; }

        public string UserID { get; set; }

        /// <summary>
        /// Nullable, so a row can be in three states: true, false, or null with no value set.
        /// </summary>
        public bool? IsSeen { get; set; }
    }
}
