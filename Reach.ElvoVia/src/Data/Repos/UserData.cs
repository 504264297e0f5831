/*
 * Implements IUserData over the User table, looking users up by id, by email, or as the current
 * user.
 */
using System.Linq;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class UserData : BaseData, IUserData
    {
        public User GetUser(int id)
        {
			return Database.Get<User>(id);
        }

        public User GetUserByEmail(string emailAddress)
        {
			const string queryString = "SELECT * FROM User Where Email = ?";
			var users = Database.GetByQueryString<User>(queryString, emailAddress);
			// If emails repeat, the first row returned wins; an unknown email gives null.
			return users.FirstOrDefault();
        }

        public User GetUserInDb()
        {
            // A logged-in user sorts first, ties go to the latest LastLoggedIn, and an empty table
            // gives null.
            const string queryString = "SELECT * FROM User ORDER BY IsLoggedIn DESC, LastLoggedIn DESC";
            var users = Database.GetByQueryString<User>(queryString);
            return users.FirstOrDefault();
        }
	 
        public int Insert(User user)
        {
			return Database.InsertExisting(user);
        }

        public int Update(User user)
        {
			return Database.Save(user);
        }
    }
}
