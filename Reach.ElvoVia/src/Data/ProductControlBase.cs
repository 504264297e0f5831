/*
 * Holds the shared product-control fields for serialization, with nothing computed: id, name,
 * campaign, active flag, external reference and a list of product-group lookups.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Reach.ElvoVia.Data.Lookup;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class ProductControlBase
    {
        /// <summary>
        /// Initialised to an empty list, so a newly constructed object returns a non-null
        /// collection; the setter accepts any value, including null, which then reaches every
        /// reader of the property.
        /// </summary>
        private List<Lkp_ProductGroup> _lkp_ProductGroups = new List<Lkp_ProductGroup>();

        public ProductControlBase()
        {
        }

        #region Data Members

        [DataMember]
        public int ProductControlId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public int CampaignId { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string RefExternal { get; set; }

        [DataMember]
        public List<Lkp_ProductGroup> Lkp_ProductGroupCollection
        {
            get{return _lkp_ProductGroups;}
            set{ _lkp_ProductGroups = value; }
        }

        #endregion
        
    }
}
