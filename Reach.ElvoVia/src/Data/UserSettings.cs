/*
 * Stores one settings row per key, where the key is exposed again as UserId, holding a single flag
 * for including inactive campaign callfiles; the row is serializable as a data contract.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class UserSettings : IModelObject, IDeviceModelObject
    {
		[DataMember]
        [PrimaryKey]
        public int Id { get; set; }

		  [DataMember]
        [Ignore]
        public int UserId
        {
            get { return Id; }
            set { Id = value; }
        }

		[DataMember]
        public bool IncludeInactiveCampaignsCallfiles { get; set; }
    }
}
