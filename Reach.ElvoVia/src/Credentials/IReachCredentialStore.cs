/*
 * Extends ICredentials with adding, clearing and per-Server sync credential lookup; the isHashed
 * output pairs with AddCredential's isHashed argument.
 */
using System.Net;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Credentials {
	public interface IReachCredentialStore:ICredentials{
		ReachNetworkCredential GetSyncCredential(Server server, out bool isHashed);

		void AddCredential(string username, string password, bool isHashed);

		void ClearCredentials();
	}
}
