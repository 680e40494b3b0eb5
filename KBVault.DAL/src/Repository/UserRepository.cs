/*
 * Reads and writes the Users table with hand-written SQL and named parameters, and turns rows into
 * User objects through one shared mapper. Passwords are hashed with Crypto.Md5 on creation, and on
 * update only when asked. Validate checks a plain password against the stored hash through
 * Crypto.ValidateMd5. The user_logged_in column holds a per-user flag, set and cleared by the
 * login and logoff methods and cleared for every row at once by LogoffAllUsers. Failures are
 * logged by message and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solletix.Db;
using KBVault.DAL.Entities;
using System.Data;
using Solletix.Util;

namespace KBVault.DAL.Repository
{
    public class UserRepository : BaseRepository
    {
        private static string InsertCommand = "Insert Into Users(user_name,password,user_type,name,last_name,email) Values(@UserName,@Password,@UserType,@Name,@LastName,@Email)";
        private static string DeleteCommand = "Delete From Users Where id = @Id";
        private static string UpdateCommand = "Update Users Set user_name=@UserName,password=@Password,user_type=@UserType,name=@Name,last_name=@LastName,email=@Email where id = @Id";
        private static string SelectByUserNameCommand = "Select * From Users Where user_name=@UserName";
        private static string SelectByIdCommand = "Select * From Users Where id=@Id";
        private static string ListCommand = "Select * From Users Order by user_name";
        private static string SetUserLoggedInCommand = "Update users set user_logged_in = @LogInStatus where id = @UserId";
        private static string LogoffAllUsersCommand = "Update users set user_logged_in = 0";

        /// <summary>
        /// Optional name fields default to empty strings, not null. The database receives the MD5
        /// form of the password, but the returned User still holds the plain text, and its Id comes
        /// from MySqlDb.Insert's return value.
        /// </summary>
        public static User Create(String userName, string password, int userType, String name = "", String lastName = "", String email = "")
        {
            try
            {
                User u = new User();
                u.Password = password;
                u.UserName = userName;
                u.UserType = userType;
                u.Name = name;
                u.LastName = lastName;
                u.Email = email;

                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("UserName", u.UserName);
                parms.Add("Password", Crypto.Md5(u.Password));
                parms.Add("UserType", u.UserType);
                parms.Add("Name", u.Name);
                parms.Add("LastName", u.LastName);
                parms.Add("Email", u.Email);

                u.Id = MySqlDb.Insert(InsertCommand, parms);

                return u;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Column names here must match the Users table. IsLoggedIn is true only when
        /// user_logged_in equals 1, so 0 or any other number reads as false.
        /// </summary>
        private static User CreateUserFromDataRow(DataRow row)
        {
            return new User()
                {
                    Name = row["name"].ToString(),
                    LastName = row["last_name"].ToString(),
                    Email = row["email"].ToString(),
                    UserName = row["user_name"].ToString(),
                    Password = row["password"].ToString(),
                    UserType = Convert.ToInt32(row["user_type"]),
                    Id = Convert.ToInt32(row["id"])
                    ,IsLoggedIn = Convert.ToInt32(row["user_logged_in"]) == 1
                };
        }

        public static User Get(long id)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("Id", id);

                DataTable dt = MySqlDb.Select(SelectByIdCommand, parms);

                // Both no row and more than one row for the id return null.
                if (dt.Rows.Count == 1)
                {
                    return CreateUserFromDataRow(dt.Rows[0]);
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static User Get(string userName)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("UserName", userName);

                DataTable dt = MySqlDb.Select(SelectByUserNameCommand, parms);

                // An unknown user name and one stored on several rows both return null, so
                // Validate rejects both.
                if (dt.Rows.Count == 1)
                {
                    return CreateUserFromDataRow(dt.Rows[0]);
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static void Delete(long id)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("Id", id);

                MySqlDb.ExecuteQuery(DeleteCommand, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// With updatePassword false, usr.Password is written back unchanged and must already hold
        /// the stored hash, as Get returns it. With true, it must hold the new plain password,
        /// which is hashed here. The login flag is not part of this update.
        /// </summary>
        public static void Update(User usr, bool updatePassword=false)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("Name", usr.Name);
                parms.Add("LastName", usr.LastName);
                parms.Add("Email", usr.Email);
                parms.Add("UserName", usr.UserName);
                if (updatePassword) parms.Add("Password", Crypto.Md5(usr.Password));
                else parms.Add("Password", usr.Password);
                parms.Add("UserType", usr.UserType);
                parms.Add("Id", usr.Id);
                
                MySqlDb.Insert(UpdateCommand, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns false without calling Crypto when no single user matches; otherwise the result
        /// comes from ValidateMd5 applied to the plain input and the stored hash.
        /// </summary>
        public static bool Validate(string userName, string password)
        {
            User u = Get(userName);
            if (u == null) return false;

            return Crypto.ValidateMd5(password, u.Password);
        }

        public static List<User> List()
        {
            try
            {
                // Only the ids from this ordered query are used; each user is loaded again through
                // Get, so the list keeps user_name order at the cost of one extra query per user.
                DataTable dt = MySqlDb.Select(ListCommand, null);
                List<User> usersList = new List<User>();
                foreach (DataRow row in dt.Rows)
                {
                    usersList.Add(Get(Convert.ToInt32(row["id"])));
                }

                return usersList;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes status as given; the public wrappers pass only 1 or 0, which matches the equals-1
        /// test in CreateUserFromDataRow.
        /// </summary>
        private static void SetUserLoggedInStatus(User usr, int status)
        {
            try
            {
                MysqlParameterCollection parms = new MysqlParameterCollection();
                parms.Add("UserId", usr.Id);
                parms.Add("LogInStatus", status);

                MySqlDb.ExecuteQuery(SetUserLoggedInCommand, parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }
        }

        public static void SetUserLoggedIn(User usr)
        {
            SetUserLoggedInStatus(usr, 1);
        }

        public static void SetUserLoggedOff(User usr)
        {
            SetUserLoggedInStatus(usr, 0);
        }

        /// <summary>
        /// The statement has no WHERE clause, so it resets the flag on every user row.
        /// </summary>
        public static void LogoffAllUsers()
        {
            try
            {
                MySqlDb.ExecuteQuery(LogoffAllUsersCommand, null);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                throw;
            }

        }

    }
}
