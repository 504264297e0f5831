using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Application settings to store information that is fixed for the app
	/// </summary>
	public interface IApplicationSettingsData {
		/// <summary>
		/// Returns application settings
		/// </summary>
		/// <returns><see cref="ApplicationSettings"/></returns>
		ApplicationSettings GetApplicationSettings();

		/// <summary>
		/// Inserts or updates application settings
		/// </summary>
		int Update(ApplicationSettings applicationSettings);

		/// <summary>
		/// Switches the selected sync server by id; the int result follows the same convention as
		/// Update.
		/// </summary>
		int UpdateServer(int newServerId);
	}
}
