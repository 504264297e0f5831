/*
 * Pairs a call file id with its number of visits. The parameterless constructor allows an empty
 * instance that is filled by its properties.
 */
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class CallfileToSyncDown
    {
        public CallfileToSyncDown()
        {
        }


        public CallfileToSyncDown(int callFileId, int numberOfVisits)
        {
            CallfileId = callFileId;
            NumberOfVisits = numberOfVisits;
        }

        public int CallfileId { get; set; }

        public int NumberOfVisits { get; set; }

    }
}
