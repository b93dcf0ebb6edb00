/*
 * Defines an sqlite-net row holding one school's contact and identity details. These include its
 * code, email, phone, location, website and the firm code and URL.
 */
using SQLite;

namespace Brivaza
{
    public class School
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Code { get; set; }

        public string EmailID { get; set; }

        public string ImagePath { get; set; }

        public string Location { get; set; }

        public string Mobile { get; set; }

        public string SchoolName { get; set; }

        public string WebSite { get; set; }

        public string FirmCode { get; set; }

        public string FirmUrl { get; set; }

        /// <summary>
        /// SchoolID is text and separate from the integer Id key that sqlite-net assigns.
        /// </summary>
        public string SchoolID { get; set; }
    }
}
