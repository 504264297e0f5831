/*
 * Defines supplier records. SupplierBase holds the id and description fields that the data
 * contract serialises, and Supplier adds a SQLite auto-increment key for storage on the device.
 */
using Reach.ElvoVia.Contracts.Repos;
using SQLite;

using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    /// <summary>
    /// Supplier fields shared between the contract and the device-stored Supplier.
    /// </summary>
    [DataContract]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class SupplierBase  
    {
        public SupplierBase() { }

        [NotNull]
        [DataMember]
        public int SupplierId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }


    [DataContract]
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Supplier : SupplierBase, IModelObject, IDeviceModelObject
    {
        public Supplier() { }

        /// <summary>
        /// SQLite assigns this on insert, separately from SupplierId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        [DataMember]
        public int Id { get; set; }
    }
}
