/*
 * Carries a single outlet id as serializable sync data and has no SQLite mapping.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SyncDownOutlet
    {
		[DataMember]
        public int OutletId { get; set; }

        public SyncDownOutlet() { }
    }
}
