/*
 * Adds an auto-incremented SQLite key and a typed PriceType view to ProductPriceBase.
 */
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Data
{
	[Android.Runtime.Preserve(AllMembers = true), DataContract]
	public class ProductPrice : ProductPriceBase,IModelObject,IDeviceModelObject
    {
        public ProductPrice()
        {
        }
		
		[DataMember]
		public PriceType PriceType
        {
            // A plain cast, so any PriceTypeId converts, including numbers with no named PriceType
            // member; the property has no setter and always follows PriceTypeId.
            get { return (PriceType)PriceTypeId; }
        }

        #region IModelObject Members
   
		[DataMember, AutoIncrement, PrimaryKey]
		public int Id { get; set; }
		
        #endregion
   
	}
}
