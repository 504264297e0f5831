/*
 * Carries one price for a product with its VAT rate and type id. It also holds optional chain,
 * campaign, callfile, survey item and date-range scoping, all marked for data-contract
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using SQLite;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
	public class ProductPriceBase : BaseBusinessObject
    {
        public ProductPriceBase()
        {
        }
        [DataMember]
		public decimal Price { get; set; }
        
        [DataMember, NotNull]
        public int ProductPriceId { get; set; }

        [DataMember]
        public int ProductId { get; set; }	
        
        /// <summary>
        /// Virtual, as are DateFrom and DateTo, so subclasses can override them; ProductPrice
        /// derives PriceType from this value.
        /// </summary>
        [DataMember]
	    public virtual int PriceTypeId { get; set; }
		
		[DataMember]
		public int? ChainId { get; set; }
		
		[DataMember]
		public int? CampaignId { get; set; }
		
		[DataMember]
		public int? CallfileId { get; set; }
		
		[DataMember]
		public int? SurveyItemId { get; set; }
		
		[DataMember]
		public virtual DateTime? DateFrom { get; set; }
		
		[DataMember]
		public virtual DateTime? DateTo { get; set; }
		
		[DataMember]
		public decimal VATRate { get; set; }
		
        
    }
}
