/*
 * A stored link between an outlet group and an optional outlet.
 */
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class OutletGroupMap : IModelObject, IDeviceModelObject
    {
        public OutletGroupMap()
        {}

        [Ignore]
        public int OutletGroupMapId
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
        public int OutletGroupId { get; set; }
        public int? OutletId { get; set; }

        /// <summary>
        /// Unlike OutletGroup, this key is auto-incremented, so new rows get their Id from SQLite;
        /// OutletGroupMapId reads and writes the same value.
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        public int Id { get; set; }

    }
}
