/*
 * A stored outlet group that belongs to a company and optionally a chain, with a description.
 * OutletGroupId is an unstored alias of Id, which has no AutoIncrement, so the value the caller
 * sets is the one stored.
 */
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class OutletGroup : IModelObject, IDeviceModelObject
    {
        public OutletGroup()
        { }

        [Ignore]
        public int OutletGroupId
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
        public int CompanyId { get; set; }
        public int? ChainId { get; set; }
        public string Description { get; set; }

        [PrimaryKey]
        public int Id { get; set; }
    }
}
