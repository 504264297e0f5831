/*
 * Data-contract counts of uploads and photos for one device sync history entry; it carries no
 * SQLite key.
 */
using System.Runtime.Serialization;
using Android.Runtime;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    [Preserve(AllMembers = true)]
    public class UploadSummary : IDeviceModelObject
    {
        [DataMember]
        public int Uploads { get; set; }

        [DataMember]
        public int Photos { get; set; }

        [DataMember]
        public int DeviceSyncHistoryId { get; set; }
    }
}
