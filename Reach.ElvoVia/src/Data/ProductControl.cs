/*
 * Adds to ProductControlBase an auto-incremented SQLite key and a list of Product objects, both
 * marked DataMember; the list starts null because the constructor sets nothing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class ProductControl : ProductControlBase, IModelObject,IDeviceModelObject
    {
        public ProductControl()
        {
        }
        
        [DataMember]
        public List<Product> ProductLiteCollection { get; set; }

        #region IModelObject Members

        [DataMember, PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        #endregion

    }
}
