/*
 * Extends ProductBase with a list of prices and an auto-incremented SQLite key, both marked
 * DataMember so they serialize alongside the inherited fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true),DataContract]
    public class Product : ProductBase, IModelObject,IDeviceModelObject
    {
        public Product()
        {
        }

         [DataMember]
        public List<ProductPrice> ProductPriceCollection { get; set; }

        #region IModelObject Members

        [PrimaryKey, DataMember]
        [AutoIncrement]
        public int Id { get; set; }

        #endregion

    }
}
