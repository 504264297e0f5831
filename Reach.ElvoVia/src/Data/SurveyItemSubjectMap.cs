/*
 * Stores where one subject sits in one subject set: its position, an optional date window, an
 * optional enforcement flag and an optional media link, all kept as table columns under a
 * caller-supplied Id.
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
    public class SurveyItemSubjectMap : IModelObject, IDeviceModelObject
    {
		[DataMember]
        [NotNull]
        public int SurveyItemSubjectSetId { get; set; }

		[DataMember]
        [NotNull]
        public int SurveyItemSubjectId { get; set; }

		[DataMember]
        [NotNull]
        public int Position { get; set; }

		[DataMember]
        public int? PeriodStartDayId { get; set; }

		[DataMember]
        public int? PeriodEndDayId { get; set; }

		[DataMember]
        public DateTime? PeriodStartDayValue { get; set; }

		[DataMember]
        public DateTime? PeriodEndDayValue { get; set; }

		/// <summary>
		/// This is nullable, unlike the bool EnforceDates on SurveyItemSubjectBase, so copying it
		/// into that property needs an explicit conversion that decides what null becomes.
		/// </summary>
		[DataMember]
        public bool? EnforceDates { get; set; }

		[DataMember]
        public int? SurveyItemMediaId { get; set; }

        /// <summary>
        /// There is no AutoIncrement here, so each inserted row needs a distinct Id.
        /// </summary>
        [PrimaryKey]
		[DataMember]
        public int Id { get; set; }
    }
}
