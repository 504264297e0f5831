/*
 * Stores a routing row that pairs a survey item and an option with a NextSurveyItemId, keyed by a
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
    public class SurveyItemRoute : IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
		[DataMember]
        public int Id { get; set; }

        /// <summary>
        /// This alias of Id is excluded from the table.
        /// </summary>
        [Ignore]
		[DataMember]
        public int SurveyItemRouteId
        {
            get { return Id; }
            set { Id = value; }
        }

		[DataMember]
        public int SurveyItemId { get; set; }

		[DataMember]
        public int SurveyItemOptionId { get; set; }

		[DataMember]
        public int NextSurveyItemId { get; set; }

        public SurveyItemRoute() { }
    }
}
