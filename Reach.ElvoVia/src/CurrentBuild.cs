/*
 * Builds a key/value table of build settings from the Servers enum. For each server it stores the
 * name, sync URL and numeric id, and it adds the default server id and a GCM sender id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia
{
    public static class CurrentBuild
    {
        public static Dictionary<string, string> GetVariables()
        {
            var variables = new Dictionary<string, string>();
            // The setting ELVOVIA_SYNC_URL, when set, is every server's sync URL (runs and tests reach a local sync server).
            var syncUrlSetting = Environment.GetEnvironmentVariable("ELVOVIA_SYNC_URL");
            foreach (var val in Enum.GetValues(typeof(Servers)))
            {
                var s = (Servers)val;

                var displayName = EnumerationHelper.GetDisplayName(s);
                var displayDescription = EnumerationHelper.GetDisplayDescription(s);
                // For a server whose display name is Test, the keys are TestServerName,
                // TestSyncUrl and TestServerId. Two servers sharing a display name would make
                // Dictionary.Add throw.
                var serverNameKey = string.Format("{0}ServerName", displayName);
                var syncUrlKey = string.Format("{0}SyncUrl", displayName);
                var serverKey = string.Format("{0}ServerId", displayName);

                variables.Add(serverNameKey, displayName);
                // Without the setting, each sync URL is the server's display description.
                variables.Add(syncUrlKey, string.IsNullOrEmpty(syncUrlSetting) ? displayDescription : syncUrlSetting);
                variables.Add(serverKey, ((int)val).ToString());
            }
            // Stored as the enum's integer value in text, matching the ServerId entries.
            variables.Add("DefaultServerId", ((int)Servers.Live).ToString());

            // With a debugger attached the default server becomes LocalDebug instead of Live.
            if (Debugger.IsAttached)
            {
                variables["DefaultServerId"] = ((int)Servers.LocalDebug).ToString();
            }
            variables.Add("GcmSenderId", "GCM_SENDER_ID_PLACEHOLDER");
            
            return variables;
        }
    }
}
