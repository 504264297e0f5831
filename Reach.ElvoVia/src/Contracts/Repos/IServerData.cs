using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Server
	/// </summary>
	public interface IServerData {

		/// <summary>
		/// Returns the Server with the given Id
		/// </summary>
		/// <returns><see cref="Server"/></returns>
		Server GetServer(int id);

		/// <summary>
		/// Returns the Server with the given Name
		/// </summary>
		Server GetServer(string name);

		/// <summary>
		/// Returns the full list of <see cref="Server"/>s
		/// </summary>
		List<Server> GetServers();

		/// <summary>
		/// Updates a <see cref="Server"/>
		/// </summary>
		int Update(Server server);
	}
}
