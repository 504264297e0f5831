/*
 * Holds one product group row, including its level, optional parent and counts, and derives from
 * those counts whether the group may be deleted.
 */
using System.Xml.Serialization;

namespace Reach.ElvoVia.Data.Lookup
{
    public class Lkp_ProductGroup : BaseBusinessObject
    {
        public Lkp_ProductGroup()
        {
        }

        public int Lkp_productGroupId { get; set; }

        public string ProductGroupName { get; set; }

        public int CompanyId { get; set; }

        public short GroupLevel { get; set; }

        public int? ParentId { get; set; }

        public Lkp_ProductGroup Lkp_ParentProductGroup { get; set; }

        public int ProductsCount { get; set; }

        public bool HasChildren { get; set; }

        /// <summary>
        /// True only when ProductsCount is 0 and HasChildren is false; a group with 3 products, or
        /// with one child group, is not deletable. XmlIgnore keeps this computed value out of XML
        /// output.
        /// </summary>
        [XmlIgnore]
        public bool IsDeletable
        {
            get { return (ProductsCount == 0) && (HasChildren == false); }
        }
    }
}
