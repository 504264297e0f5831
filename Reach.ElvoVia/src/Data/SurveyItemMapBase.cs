/*
 * Holds the serializable map fields that SurveyItemMap inherits, including nullable links to an
 * item, a subject and a subject set map, and an integer exclusion flag that Excludes reads as a
 * bool.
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
    public class SurveyItemMapBase : BaseBusinessObject
    {
		[DataMember]
        public int? SurveyItemId { get; set; }

		[DataMember]
        public int? SurveyItemSubjectId { get; set; }

		[DataMember]
        public int? SurveyItemSubjectSetMapId { get; set; }

		[DataMember]
        public int MapId { get; set; }

        [DataMember]
        public string EntityDescription { get; set; }

		[DataMember]
        public int SurveyItemMapId { get; set; }

		[DataMember]
        public int IsExcludes { get; set; }

		[DataMember]
        public int EntityId { get; set; }

        /// <summary>
        /// Convert.ToBoolean treats any non-zero int as true, so an IsExcludes of 0 gives false
        /// while 1 or 2 both give true.
        /// </summary>
        public bool Excludes()
        {
            return Convert.ToBoolean(IsExcludes);
        }
    }
}
