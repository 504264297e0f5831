using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// User settings stored per user
	/// </summary>
	public interface IUserSettingsData {

		/// <summary>
		/// Settings are stored per user, so the lookup is keyed by user id.
		/// </summary>
		UserSettings GetUserSettings(int userId);

		/// <summary>
		/// Insert and Update are separate, so callers must know whether settings already exist for
		/// the user.
		/// </summary>
		int Insert(UserSettings userSettings);

		int Update(UserSettings userSettings);
	}
}
