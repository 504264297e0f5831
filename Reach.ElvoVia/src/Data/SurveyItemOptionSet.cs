/*
 * Groups survey item options under a named set with an active flag. The set row is stored by Id,
 * while its option list is kept out of the table and is only serialized. SurveyItemOptionSetMap
 * rows store the link from a set to an option together with a position.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class SurveyItemOptionSet : IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// Each newly constructed instance starts with an empty list, so callers can add to it
        /// without a null check until the setter replaces the list, possibly with null.
        /// </summary>
        private List<SurveyItemOption> _surveyItemOptionCollection = new List<SurveyItemOption>();

        [PrimaryKey]
		[DataMember]
        public int Id { get; set; }

        /// <summary>
        /// This alias of Id is excluded from the table.
        /// </summary>
        [Ignore]
		[DataMember]
        public int SurveyItemOptionSetId
        {
            get { return Id; }
            set { Id = value; }
        }

        [NotNull]
		[DataMember]
        public string FullName { get; set; }

        [Ignore]
		[DataMember]
        public List<SurveyItemOption> SurveyItemOptionCollection
        {
            get { return _surveyItemOptionCollection; }
            set { _surveyItemOptionCollection = value; }
        }

        [NotNull]
		[DataMember]
        public bool IsActive { get; set; }

        public SurveyItemOptionSet() { }
    }
}
