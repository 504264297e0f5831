/*
 * Holds an in-memory list of username and password entries, each flagged as hashed or plain, and
 * hands them out as network credentials. GetCredential picks the first entry whose hashed flag
 * matches the requested auth type. GetSyncCredential asks for a hashed entry first, falls back to
 * a plain one, and reports which kind it returned through an out flag.
 */
using Reach.ElvoVia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Reach.ElvoVia.Credentials
{
    public class ReachCredentialInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsHashed { get; set; }
        /// <summary>
        /// Builds a new credential object from the current property values on each call, carrying
        /// the hashed flag across.
        /// </summary>
        public ReachNetworkCredential ToNetworkCredential()
        {
            return new ReachNetworkCredential(Username, Password, IsHashed);
        }
    }

    public class ReachCredentialStore : IReachCredentialStore, ICredentials
    {
        /// <summary>
        /// Kept in insertion order, and duplicates are allowed, so lookups return the earliest
        /// matching entry.
        /// </summary>
        private readonly List<ReachCredentialInfo> _Credentials = new List<ReachCredentialInfo>();

        public void AddCredential(string username, string password, bool isHashed)
        {
            var credentialInfo = new ReachCredentialInfo();
            credentialInfo.Username = username;
            credentialInfo.Password = password;
            credentialInfo.IsHashed = isHashed;

            _Credentials.Add(credentialInfo);
        }

        public void ClearCredentials()
        {
            _Credentials.Clear();
        }

        /// <summary>
        /// Only the exact string "Hashed" selects hashed entries; any other auth type, null
        /// included, selects plain ones. Returns null when no entry of that kind is stored.
        /// </summary>
        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            ReachCredentialInfo credentialInfo;

            if (authType == "Hashed")
            {
                credentialInfo = _Credentials.FirstOrDefault(a => a.IsHashed == true);
            }
            else
            {
                credentialInfo = _Credentials.FirstOrDefault(a => a.IsHashed == false);
            }
            
            if (credentialInfo != null)
            {
                return credentialInfo.ToNetworkCredential();
            }

            return null;
        }

        public ReachNetworkCredential GetSyncCredential(Data.Server server, out bool isHashed)
        {
            // preference is for a hashed password to be returned
            var credential = GetCredential(null, "Hashed") as ReachNetworkCredential;

            if (credential != null)
            {
                isHashed = true;
                return credential;
            }

            // if here then there did not exist a hashed password - return a plain text password if it exists
            credential = GetCredential(null, "Plain") as ReachNetworkCredential;

            if (credential != null)
            {
                isHashed = false;
                return credential;
            }

            // Neither kind is stored, but the out flag must still be assigned before returning
            // null.
            isHashed = false;

            return null;
        }
    }
}
