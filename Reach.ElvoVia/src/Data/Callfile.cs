/*
 * A stored call file row that links a campaign, a status, an optional survey and a named period
 * with optional start and end days.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class Callfile : IModelObject, IDeviceModelObject
    {
        public Callfile()
        { }

        /// <summary>
        /// This is an alias of Id that SQLite ignores, so no second column holds the value; setting
        /// either property changes both.
        /// </summary>
        [Ignore]
        public int CallfileId
        {
            get
            {
                return Id;
            }
            set
            {
                Id = value;
            }
        }

        [NotNull]
        public int CampaignId { get; set; }

        /// <summary>
        /// Ignored members like this one, CallfileVisitCollection and Survey are not stored in the
        /// table, so they stay unset after a load unless filled separately.
        /// </summary>
        [Ignore]
        public string CampaignFullName { get; set; }

        [Ignore]
        public Collections.CallfileVisitCollection CallfileVisitCollection { get; set; }

        [NotNull]
        public int CallfileStatusId { get; set; }
        public int? SurveyId { get; set; }

        [NotNull]
        public string PeriodName { get; set; }

        public int? Parameters { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public int? UpdatedUserId { get; set; }
        public DateTime? PeriodStartDay { get; set; }
        public DateTime? PeriodEndDay { get; set; }

        [Ignore]
        public Survey Survey { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

    }
}
