/*
 * Wraps the list of call files that need syncing down, each with its visit count.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class CallfileSyncDown
    {
        public CallfileSyncDown()
        {
        }

        public List<CallfileToSyncDown> CallFilesNeedingSync { get; set; }
    }
}
