using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Outlet
	/// </summary>
	public interface IOutletData {

		/// <summary>
		/// Returns the outlet with the specified id
		/// </summary>
		/// <returns><see cref="Outlet"/></returns>
		Outlet GetOutlet(int id);

		/// <summary>
		/// Saves the Outlet
		/// </summary>
		int Insert(Outlet outlet);
	}
}
