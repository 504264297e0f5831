/*
 * Records one survey taken for a visit: the survey, the creator, timestamps, visit times, exit
 * status, device and login details, and the item answers. The row is stored in SQLite under an
 * auto-increment Id, while serialization exposes that key only as SurveyResponseId. The answers
 * are kept in an unstored list and point back through SurveyItemResponse.SurveyResponseId, and
 * IsSyncedUpToWeb is a stored column that is not part of the data contract.
 */
using System;
using System.Collections.Generic;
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
    public class SurveyResponse : BaseBusinessObject, IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// Each newly constructed instance starts with an empty answer list, which the setter can
        /// replace.
        /// </summary>
        private List<SurveyItemResponse> _surveyItemResponseCollection = new List<SurveyItemResponse>();

        /// <summary>
        /// Id has no DataMember, so serialized copies carry the key only as SurveyResponseId, and
        /// deserializing that member sets Id through the alias.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        [Ignore]
		[DataMember]
        public int SurveyResponseId
        {
            get { return Id; }
            set { Id = value; }
        }

		[DataMember]
        public int SurveyId { get; set; }

		[DataMember]
        public int CallfileVisitId { get; set; }

		[DataMember]
        public int CreatedByUserId { get; set; }

		[DataMember]
        public DateTime CreatedDateTime { get; set; }

		[DataMember]
        public DateTime UpdatedDateTime { get; set; }

		[DataMember]
        public int SurveySplitType { get; set; }

		[DataMember]
        public DateTime VisitDate { get; set; }

		[DataMember]
        public int ExitStatusId { get; set; }

		[DataMember]
        public DateTime VisitTimeIn { get; set; }

		[DataMember]
        public DateTime VisitTimeOut { get; set; }

		[DataMember]
        public int DeviceType { get; set; }

		/// <summary>
		/// This is stored as a float, so a version written as 1.10 reads back as 1.1.
		/// </summary>
		[DataMember]
        public float DeviceVersion { get; set; }

		[DataMember]
        public int LoginAuditId { get; set; }

		/// <summary>
		/// With NotNull these become NOT NULL columns, so inserting a row where either string is
		/// null fails.
		/// </summary>
		[DataMember]
        [NotNull]
        public string UserHostName { get; set; }

		[DataMember]
        [NotNull]
        public string UserLogonIdentity { get; set; }

        /// <summary>
        /// This flag is a column in SQLite but is absent from serialized copies.
        /// </summary>
        public bool IsSyncedUpToWeb { get; set; }

        [Ignore]
		[DataMember]
        public List<SurveyItemResponse> SurveyItemResponseCollection
        {
            get { return _surveyItemResponseCollection; }
            set { _surveyItemResponseCollection = value; }
        }
    }
}
