/*
 * Stores a survey item group as a SQLite row keyed by Id with a required description, and exposes
 * the same key a second time as SurveyItemGroupId for data-contract serialization.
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
    public class SurveyItemGroup : IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// [Ignore] keeps this out of the table, so Id is the only key column, and reads and writes
        /// go straight to Id.
        /// </summary>
        [Ignore]
        [DataMember]
        public int SurveyItemGroupId
        {
            get { return Id; }
            set { Id = value; }
        }

        [NotNull]
        [DataMember]
        public string Description { get; set; }

        public SurveyItemGroup() { }

    }
}
