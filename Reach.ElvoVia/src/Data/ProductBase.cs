/*
 * Defines the shared product fields as settable properties, every one marked DataMember so
 * data-contract serialization carries all of them. These cover identity, sizes, grouping, brand,
 * barcodes, company, chain and mapping data. It holds no logic; Product adds the storage key and
 * prices on top.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class ProductBase
    {
        public ProductBase()
        {
        }

        #region Data Members

        /// <summary>
        /// ProductId is a value type, so it is never null; NotNull only shapes the sqlite-net
        /// column, and an unset id reads as 0.
        /// </summary>
        [NotNull, DataMember]
        public int ProductId { get; set; }

        /// <summary>
        /// Nullable, so a missing group is null rather than 0, unlike plain int fields such as
        /// CompanyId and ChainId.
        /// </summary>
        [DataMember]
        public int? ProductGroupId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        /// UnitSize is decimal, so fractional sizes keep exact values, while the case and pallet
        /// counts are whole numbers.
        /// </summary>
        [DataMember]
        public decimal UnitSize { get; set; }

        [DataMember]
        public int CaseSize { get; set; }

        [DataMember]
        public int CasesPerLayer { get; set; }

        [DataMember]
        public int CasesPerPallet { get; set; }

        [DataMember]
        public string ProductAlias { get; set; }

        [DataMember]
        public string ShortCode { get; set; }

        [DataMember]
        public int? Lkp_productGroupId { get; set; }

        [DataMember]
        public int? ProductBrandId { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public string InnerBarcode { get; set; }

        [DataMember]
        public string OuterBarcode { get; set; }

        [DataMember]
        public string CompanyRefExternal { get; set; }

        [DataMember]
        public string ProductGroupName { get; set; }

        [DataMember]
        public string ProductBrandName { get; set; }

        /// <summary>
        /// These name and reference fields are plain strings, kept apart from CompanyDivisionIds,
        /// which holds division ids as a list of ints.
        /// </summary>
        [DataMember]
        public string CompanyDivisions { get; set; }

        [DataMember]
        public string CompanyDivisionReferences { get; set; }

        [DataMember]
        public string ProductChains { get; set; }

        [DataMember]
        public string ProductChainReferences { get; set; }

        [DataMember]
        public string ProductSupplierIds { get; set; }

        [DataMember]
        public string ProductSupplierReferences { get; set; }

        [DataMember]
        public string ProductControlIds { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        /// <summary>
        /// Not initialised by the constructor, as with ProductMapCollection, so it stays null until
        /// assigned.
        /// </summary>
        [DataMember]
        public List<int> CompanyDivisionIds { get; set; }

        [DataMember]
        public int? ProductControlMapId { get; set; }

        [DataMember]
        public int? Position { get; set; }

        [DataMember]
        public int ChainId { get; set; }

        [DataMember]
        public string Chain { get; set; }

        [DataMember]
        public string ChainRefExternal { get; set; }

        [DataMember]
        public List<ProductMap> ProductMapCollection { get; set; }

        [DataMember]
        public int Quantity { get; set; }
        
        #endregion

    }
}
