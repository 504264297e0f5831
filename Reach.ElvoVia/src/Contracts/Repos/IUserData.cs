using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// User
	/// </summary>
	public interface IUserData {

		/// <summary>
		/// Returns the User with the specified id
		/// </summary>
		/// <returns><see cref="User"/></returns>
		User GetUser(int id);

		/// <summary>
		/// Looks a user up by email address rather than by id, for example when signing in.
		/// </summary>
		User GetUserByEmail(string emailAddress);


		/// <summary>
		/// Returns the User stored in the Db
		/// </summary>
		/// <returns><see cref="User"/></returns>
		User GetUserInDb();

		/// <summary>
		/// Inserts User to the Db
		/// </summary>
		int Insert(User user);

		/// <summary>
		/// Updates User in the Db
		/// </summary>
		int Update(User user);
	}
}
