/*
 * Stores a row that links a survey item and one of its options to a HideSurveyItemId, keyed by a
 * caller-supplied Id and serializable as a data contract.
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
    public class SurveyItemHidden : IModelObject, IDeviceModelObject
    {
		[DataMember]
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// This alias of Id is excluded from the table, and both members carry the same value when
        /// serialized.
        /// </summary>
        [DataMember]
        [Ignore]
        public int SurveyItemHiddenId
        {
            get { return Id; }
            set { Id = value; }
        }

		[DataMember]
        public int SurveyItemId { get; set; }

		[DataMember]
        public int SurveyItemOptionId { get; set; }

		[DataMember]
        public int HideSurveyItemId { get; set; }

        public SurveyItemHidden() { }
    }
}
