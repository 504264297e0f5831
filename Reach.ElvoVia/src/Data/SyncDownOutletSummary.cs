/*
 * Wraps a list of SyncDownOutlet entries, and the list is null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SyncDownOutletSummary
    {
		[DataMember]
        public List<SyncDownOutlet> SyncDownOutlets { get; set; }
    }
}
