/*
 * Holds one answer inside a survey response, linking the parent response, the item, an optional
 * subject, the option and the option set map, with an optional numeric value and a text value. It
 * is stored in SQLite under an auto-increment Id and is serialized with the contract and XML root
 * name SurveyResponse.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract(Name = "SurveyResponse")]
	[XmlRoot("SurveyResponse")]
	[Preserve(AllMembers = true)]
    public class SurveyItemResponse : IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
        [AutoIncrement]
		[DataMember]
        public int Id { get; set; }

		/// <summary>
		/// This alias of Id is ignored by SQLite.
		/// </summary>
		[DataMember]
        [Ignore]
        public int SurveyItemResponseId
        {
            get { return Id; }
            set { Id = value; }
        }

		/// <summary>
		/// Points to the parent SurveyResponse by its key; the parent also holds these rows in its
		/// unstored SurveyItemResponseCollection.
		/// </summary>
		[DataMember]
        public int SurveyResponseId { get; set; }

		[DataMember]
        public int SurveyItemId { get; set; }

		/// <summary>
		/// Being nullable, this lets an answer be saved without a subject; ResponseValue and
		/// ResponseGroup are optional in the same way.
		/// </summary>
		[DataMember]
        public int? SurveyItemSubjectId { get; set; }

		[DataMember]
        public int SurveyItemOptionId { get; set; }

		[DataMember]
        public int SurveyItemOptionSetMapId { get; set; }

		[DataMember]
        public decimal? ResponseValue { get; set; }

		[DataMember]
        public string ResponseText { get; set; }

		[DataMember]
        public int AttributeId { get; set; }

		[DataMember]
        public int? ResponseGroup { get; set; }

		[DataMember]
        public int ProductControlMapId { get; set; }

		[DataMember]
        public int ProductId { get; set; }

		[DataMember]
        public bool IsActive { get; set; }

		[DataMember]
        public bool IsDeleted { get; set; }

		[DataMember]
        public int SurveyItemTypeId { get; set; }

		/// <summary>
		/// Nothing in this class computes this flag; it is stored and serialized as whatever value
		/// callers assign.
		/// </summary>
		[DataMember]
        public bool PassedValidation { get; set; }
    }
}
