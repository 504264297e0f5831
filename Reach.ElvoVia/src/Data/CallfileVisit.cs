/*
 * Defines the SQLite row for one visit in a callfile, linking a callfile, an outlet and a user to
 * a start and end time, a visit type and an order. CallfileVisitId only reads and writes Id, so Id
 * is the single stored key.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class CallfileVisit : IModelObject, IDeviceModelObject
    {
        public CallfileVisit()
        {
        }

        /// <summary>
        /// Alias of Id, not stored as its own column.
        /// </summary>
        [Ignore]
        public int CallfileVisitId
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
        public int CallfileId { get; set; }

        [NotNull]
        public int OutletId { get; set; }

        [NotNull]
        public int UserId { get; set; }

        [NotNull]
        public DateTime StartDateTime { get; set; }

        [NotNull]
        public DateTime EndDateTime { get; set; }

        [NotNull]
        public int CallfileVisitTypeId { get; set; }

        [NotNull]
        public bool IsPioneer { get; set; }

        [NotNull]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Stored as an int rather than a bool.
        /// </summary>
        public int UserAcceptedVisit { get; set; }

        /// <summary>
        /// VisitDate and ScheduledVisitDate may be null, unlike StartDateTime and EndDateTime.
        /// </summary>
        public DateTime? VisitDate { get; set; }
        public DateTime? ScheduledVisitDate { get; set; }
        public int VisitSequence { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public int? UpdatedUserId { get; set; }

        /// <summary>
        /// Id has no AutoIncrement, so it must be set before insert, directly or through
        /// CallfileVisitId; a reused Id clashes with the existing row.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
    }
}
