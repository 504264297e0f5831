/*
 * Carries one campaign id with a deleted flag as serializable sync data and has no SQLite mapping.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SyncDownCampaign
    {
		[DataMember]
        public int CampaignId { get; set; }

		[DataMember]
        public bool IsDeleted { get; set; }
    }
}
