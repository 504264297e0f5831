/*
 * Wraps a list of SyncDownCampaign entries with a deleted flag of its own; the constructor does
 * not create the list, so it stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SyncDownCampaignSummary
    {
		[DataMember]
        public List<SyncDownCampaign> SyncDownCampaigns { get; set; }

		[DataMember]
        public bool IsDeleted { get; set; }

        public SyncDownCampaignSummary() { }
    }
}
