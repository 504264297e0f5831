/*
 * Reads servers by id, by name or as a full list, and saves changes to them, all on the shared
 * Database.
 */
using System.Collections.Generic;

using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class ServerData : BaseData, IServerData
    {
        #region IServerData Members

        public Server GetServer(int id)
        {
            return Database.Get<Server>(id);
        }

        public Server GetServer(string name)
        {
            // Looks up the server row whose Name equals the given name.
            return Database.Get<Server>(a => a.Name == name);
        }

        public List<Server> GetServers()
        {
            // The list is ordered by ID ascending.
            return Database.GetByQueryString<Server>("SELECT * FROM SERVER ORDER BY ID ASC");
        }

        public int Update(Server server)
        {
            return Database.Update(server);
        }

        #endregion
    }
}
