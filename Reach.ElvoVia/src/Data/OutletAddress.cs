/*
 * A stored address row in which every text part is marked NotNull, plus an update time; its Id key
 * can also be reached through the unstored RefId.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class OutletAddress : IModelObject, IDeviceModelObject
    {
        [Ignore]
        public int RefId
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

        /// <summary>
        /// A null in any of these string columns makes the insert or update fail, so blank parts
        /// must be empty strings.
        /// </summary>
        [NotNull]
        public string UnitFloorNo { get; set; }

        [NotNull]
        public string BuildingName { get; set; }

        [NotNull]
        public string NumberAndStreet { get; set; }

        [NotNull]
        public string Town { get; set; }

        [NotNull]
        public string County { get; set; }

        [NotNull]
        public string Country { get; set; }

        [NotNull]
        public string Postcode1 { get; set; }

        [NotNull]
        public string Postcode2 { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        [PrimaryKey]
        public int Id { get; set; }
    }
}
