/*
 * Represents a subject set stored by Id, where Id reads through to SurveyItemSubjectSetId. Its
 * name comes from the base class, and its subjects sit in a serialized list that is kept out of
 * the table.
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
    public class SurveyItemSubjectSet : SurveyItemSubjectSetBase, IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// Each newly constructed instance gets an empty list, so callers can add to it right away;
        /// the setter can still replace it with null.
        /// </summary>
        private List<SurveyItemSubject> _surveyItemSubjectCollection = new List<SurveyItemSubject>();

        [Ignore]
        [NotNull]
		[DataMember]
        public int SurveyItemSubjectSetId { get; set; }

        /// <summary>
        /// SQLite maps this computed property as the key column, so writing either member changes
        /// both.
        /// </summary>
        [PrimaryKey]
		[DataMember]
        public int Id
        {
            get { return SurveyItemSubjectSetId; }
            set { SurveyItemSubjectSetId = value; }
        }

        [Ignore]
		[DataMember]
        public List<SurveyItemSubject> SurveyItemSubjectCollection
        {
            get { return _surveyItemSubjectCollection; }
            set { _surveyItemSubjectCollection = value; }
        }
    }
}
