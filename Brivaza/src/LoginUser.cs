using SQLite;

namespace Brivaza
{
    /// <summary>
    /// Cached signed-in user; its details come from the first student at login.
    /// </summary>
    public class LoginUser
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Email { get; set; }

        public string Image { get; set; }

        public string MobileNumber { get; set; }

        public string Name { get; set; }

        public string Role { get; set; }

        public int RoleTypeId { get; set; }

        public string UserID { get; set; }
    }
}
