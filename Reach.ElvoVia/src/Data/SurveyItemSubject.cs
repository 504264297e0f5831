/*
 * Extends SurveyItemSubjectBase with its key and set links, and decides from the inherited date
 * window whether the subject shows for a visit date. The key's value lives in SurveyItemSubjectId,
 * and Id reads through to it, so the SQLite key column mirrors that value. The set ids are ignored
 * by SQLite and are only serialized.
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
    public class SurveyItemSubject : SurveyItemSubjectBase, IModelObject, IDeviceModelObject
    {
        [Ignore]
        [DataMember]
        [NotNull]
        public int SurveyItemSubjectId { get; set; }

        [PrimaryKey]
        [DataMember]
        public int Id
        {
            get { return SurveyItemSubjectId; }
            set { SurveyItemSubjectId = value; }
        }

        [Ignore]
        [DataMember]
        public int SurveyItemSubjectSetId { get; set; }

        [Ignore]
        [DataMember]
        public int SurveyItemSubjectSetMapId { get; set; }

        /// <summary>
        /// Returns true whenever EnforceDates is false. Otherwise a missing start or end becomes
        /// DateTime.MinValue or MaxValue, so only the bounds that are set apply, and both ends are
        /// inclusive. Time of day counts, so an end value at midnight excludes later times on that
        /// day.
        /// </summary>
        public bool IsVisible(DateTime visitDate)
        {
            var result = true;

            if (EnforceDates)
            {
                DateTime start = (PeriodStartDayValue.HasValue) ? PeriodStartDayValue.Value : DateTime.MinValue;
                DateTime end = (PeriodEndDayValue.HasValue) ? PeriodEndDayValue.Value : DateTime.MaxValue;

                result = start <= visitDate && visitDate <= end;
            }

            return result;
        }

        /// <summary>
        /// A null VariantText makes this return null.
        /// </summary>
        public override string ToString()
        {
            return VariantText;
        }
    }
}
