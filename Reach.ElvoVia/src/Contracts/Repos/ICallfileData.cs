using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Callfile
	/// </summary>
	public interface ICallfileData {

		/// <summary>
		/// Returns the callfile with the specified id
		/// </summary>
		/// <returns><see cref="Callfile"/></returns>
		Callfile GetCallfile(int id);

		/// <summary>
		/// Saves the callfile
		/// </summary>
		int Insert(Callfile callfile);
	}
}
