/*
 * Defines the survey record that is stored in SQLite and sent through the data contract. Only the
 * scalar fields become table columns. SurveyId and every list are marked Ignore, so the item,
 * option set, map, group, route, hidden and subject set collections travel only in serialised or
 * in-memory form and must be filled separately after a database load.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Contracts.Repos;
using SQLite;

using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Survey : IModelObject, IDeviceModelObject
    {
        public Survey() { }


        [DataMember]
        [Ignore]
        public int SurveyId
        {
            // Reads and writes Id, so setting either property changes both, and only Id is stored.
            get { return this.Id; }
            set { this.Id = value; }
        }

        /// <summary>
        /// Get or set the survey ID.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        public int Id { get; set; }

        [NotNull]
        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        [NotNull]
        public bool IsActive { get; set; }

        [DataMember]
        [NotNull]
        public int CampaignId { get; set; }

        [DataMember]
        [Ignore]
        public List<SurveyItem> SurveyItemCollection { get; set; }

        [Ignore]
        [DataMember]
        public List<SurveyItem> SurveyItemExcludingChildItemsAfterValidationCollection { get; set; }

        /// <summary>
        /// Ignore keeps this flag out of the table, so a survey read from SQLite starts with it
        /// false.
        /// </summary>
        [Ignore]
        [DataMember]
        public bool HasSynced { get; set; }


        [Ignore]
        [DataMember]
        public List<SurveyItemOptionSet> SurveyItemOptionSetCollection { get; set; } /* Used to cache SurveyItemOptions*/

        /* Used to cache matching Survey Item Maps */
        [Ignore]
        [DataMember]
        public List<SurveyItemMap> SurveyItemMapCollection { get; set; }

        [DataMember]
        [Ignore]
        public List<SurveyItemGroup> SurveyItemGroupCollection { get; set; }

        [DataMember]
        [Ignore]
        public List<SurveyItemRoute> SurveyItemRouteCollection { get; set; }

        [DataMember]
        [Ignore]
        public List<SurveyItemHidden> SurveyItemHiddenCollection { get; set; }

        [Ignore]
        [DataMember]
        public List<SurveyItemSubjectSet> SurveyItemSubjectSetCollection { get; set; } /* Used to cache SurveyItemSubjects */
    }
}
