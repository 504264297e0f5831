/*
 * Adds a SQLite-assigned auto-increment key and an unstored list of nested maps to the fields
 * inherited from SurveyItemMapBase.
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
    public class SurveyItemMap : SurveyItemMapBase, IModelObject, IDeviceModelObject
    {
        [PrimaryKey]
        [AutoIncrement]
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Nothing initializes this list, so it is null until assigned, and [Ignore] keeps it out
        /// of the table.
        /// </summary>
        [Ignore]
        [DataMember]
        public List<SurveyItemMap> SurveyItemMapCollection { get; set; }

        public SurveyItemMap() { }
    }
}
