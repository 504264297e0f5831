/*
 * Records a link between a product and an item identified by RefId, RefType and RefName, with
 * primary and active flags, an optional date range and company ids. It is stored by sqlite-net and
 * serialized as a data contract, and ProductMapKey joins the type and map id into one string.
 */
using System;
using System.Runtime.Serialization;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Android.Runtime.Preserve(AllMembers = true), DataContract]
    public class ProductMap :  BaseBusinessObject, IModelObject,IDeviceModelObject
    {
        [NotNull, DataMember]
        public int ProductMapId { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public int RefId { get; set; }

        [DataMember]
        public string RefType { get; set; }

        [DataMember]
        public string RefName { get; set; }

        [DataMember]
        public string RefExternal { get; set; }

        /// <summary>
        /// IsPrimary is a byte rather than a bool, so it can hold any value from 0 to 255.
        /// </summary>
        [DataMember]
        public byte IsPrimary { get; set; }

        [DataMember]
        public bool Active { get; set; }

        [DataMember]
        public DateTime? StartDate { get; set; }

        [DataMember]
        public DateTime? EndDate { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int CompanyDivisionId { get; set; }

        public string ProductMapKey
        {
            // Built as RefType, a pipe, then ProductMapId: RefType "Chain" with id 12 gives
            // "Chain|12", and a null RefType gives "|12".
            get
            {return string.Format("{0}|{1}",RefType, ProductMapId);
            }
        }

        #region ModelObject members

        [DataMember]
        public bool? IsDeleted { get; set; }

        #endregion

        #region IModelObject Members

        [PrimaryKey, DataMember]
        [AutoIncrement]
        public int Id { get; set; }

        #endregion
    }
}
