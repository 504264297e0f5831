/*
 * Stores one product brand as a sqlite-net row and data contract: brand id, name, company, active
 * flag and a product count, with nothing computed here.
 */
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class ProductBrand : IModelObject,IDeviceModelObject
    {
        public ProductBrand()
        {
        }

        #region Data Members

        [NotNull, DataMember]
        public int ProductBrandId { get; set; }
        
        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public int CountProducts { get; set; }

        #endregion

        #region ModelObject Part Members

        /// <summary>
        /// The SQLite row key, assigned on insert and separate from ProductBrandId, which is
        /// NotNull but, being an int, defaults to 0 when unset.
        /// </summary>
        [DataMember, AutoIncrement, PrimaryKey]
        public int Id { get; set; }

        #endregion

    }
}
