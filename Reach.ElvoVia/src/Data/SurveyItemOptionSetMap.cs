/*
 * Stores one link between an option set and an option at a position; the auto-increment key and
 * the lack of a unique constraint mean the same pair can appear in more than one row.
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
    public class SurveyItemOptionSetMap : IModelObject, IDeviceModelObject
    {
		[DataMember]
        [NotNull]
        public int SurveyItemOptionSetId { get; set; }

		[DataMember]
        [NotNull]
        public int SurveyItemOptionId { get; set; }

		[DataMember]
        [NotNull]
        public int Position { get; set; }

        [PrimaryKey]
        [AutoIncrement]
		[DataMember]
        public int Id { get; set; }
    }
}
