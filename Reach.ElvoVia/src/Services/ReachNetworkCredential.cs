/*
 * A network credential that also records whether the password it carries is already hashed.
 */
using System.Net;

namespace Reach.ElvoVia.Services
{
	public class ReachNetworkCredential : NetworkCredential
	{
		public ReachNetworkCredential(string username, string password, bool isPasswordHashed)
		: base(username, password)
		{
			IsPasswordHashed = isPasswordHashed;
		}

		public bool IsPasswordHashed { get;set;}
	}
}
