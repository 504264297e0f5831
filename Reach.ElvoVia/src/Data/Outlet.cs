/*
 * A stored outlet row with name, phone, fax and chain details; its groups and address are ignored
 * here and kept as their own stored types.
 */
using System.Collections.Generic;
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class Outlet : IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// OutletId is an unstored alias of the Id key.
        /// </summary>
        [Ignore]
        public int OutletId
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
        /// NotNull makes SQLite reject a null, so unknown name, phone and fax values must be empty
        /// strings instead.
        /// </summary>
        [NotNull]
        public string FullName { get; set; }

        [NotNull]
        public string Telephone { get; set; }

        [NotNull]
        public string Telephone2 { get; set; }

        [NotNull]
        public string Fax { get; set; }

        public string Chain { get; set; }
        public int ChainId { get; set; }
        public string ChainRefExternal { get; set; }

        [Ignore]
        public List<OutletGroup> OutletGroupCollection { get; set; }

        [Ignore]
        public OutletAddress OutletAddress { get; set; }

        [PrimaryKey]
        public int Id { get; set; }
    }
}
