/*
 * Holds a user's account fields as plain properties with no table attributes; UserRepository fills
 * them from rows by hand. UserLevel gives Admin the value 10.
 */
using System;

namespace KBVault.DAL.Entities
{
    [Serializable]
    public class User
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string UserName{ get; set; }
        public string Password { get; set; }
        public int UserType { get; set; }
        public bool IsLoggedIn { get; set; }
    }

    public enum UserLevel
    {
        Admin=10
    }
}
