/*
 * Holds the subject fields that SurveyItemSubject inherits. Variant text, reference id, reference
 * type and group id are stored, while a date window, a media link and a position are only
 * serialized. The date fields drive SurveyItemSubject.IsVisible.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SurveyItemSubjectBase : BaseBusinessObject
    {
        [DataMember]
        public string VariantText { get; set; }

        [DataMember]
        public int RefId { get; set; }

        [DataMember]
        public string RefType { get; set; }

        [DataMember]
        public int? SurveyItemSubjectGroupId { get; set; }

        /// <summary>
        /// [Ignore] on this member and the ones after it keeps them out of the table, so a subject
        /// read from SQLite has EnforceDates false and no dates until they are assigned;
        /// SurveyItemSubjectMap rows store the same fields as columns.
        /// </summary>
        [Ignore]
        [DataMember]
        public bool EnforceDates { get; set; }

        [Ignore]
        [DataMember]
        public int? PeriodStartDayId { get; set; }

        [Ignore]
        [DataMember]
        public int? PeriodEndDayId { get; set; }

        [Ignore]
        [DataMember]
        public DateTime? PeriodStartDayValue { get; set; }

        [Ignore]
        [DataMember]
        public DateTime? PeriodEndDayValue { get; set; }

        [Ignore]
        [DataMember]
        public int? SurveyItemMediaId { get; set; }

        [Ignore]
        [DataMember]
        public int Position { get; set; }
    }
}
