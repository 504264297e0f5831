/*
 * Adds a serializable FullName on top of BaseBusinessObject for SurveyItemSubjectSet to inherit.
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
    public class SurveyItemSubjectSetBase : BaseBusinessObject
    {
		[DataMember]
        public string FullName { get; set; }
    }
}
