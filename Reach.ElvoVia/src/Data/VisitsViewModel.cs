/*
 * Carries one visit row for display: outlet address parts, campaign and status ids, and acceptance
 * and start time. Stored members come from queries or serialization, while the address properties
 * are computed on every read from those parts and are not data members.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Android.Runtime;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    [DataContract]
    public class VisitsViewModel : IDeviceModelObject
    {
        [DataMember]
        public string OutletName { get; set; }

        [DataMember]
        public int CallfileVisitId { get; set; }

        [DataMember]
        public string UnitFloorNo { get; set; }

        [DataMember]
        public string BuildingName { get; set; }

        [DataMember]
        public string NumberAndStreet { get; set; }

        [DataMember]
        public string Town { get; set; }

        [DataMember]
        public string County { get; set; }

        [DataMember]
        public string Postcode { get; set; }

        /// <summary>
        /// Non-empty UnitFloorNo and BuildingName are each followed by a space. For example, "2",
        /// empty and "10 High St" give "2 10 High St". If NumberAndStreet is empty, a trailing
        /// space remains.
        /// </summary>
        public string OutletAddressStreet
        {
            get
            {
                var stringbuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(UnitFloorNo))
                {
                    stringbuilder.Append(string.Format("{0} ", UnitFloorNo));
                }
                if (!string.IsNullOrEmpty(BuildingName))
                {
                    stringbuilder.Append(string.Format("{0} ", BuildingName));
                }
                if (!string.IsNullOrEmpty(NumberAndStreet))
                {
                    stringbuilder.Append(string.Format("{0}", NumberAndStreet));
                }
                return stringbuilder.ToString();
            }
        }

        /// <summary>
        /// Always uses two separators, even for empty or null parts. For example, Town "Ayr", no
        /// County and Postcode "KA7" give "Ayr, , KA7".
        /// </summary>
        public string OutletAddressTownOnwards
        {
            get
            {
                var stringbuilder = new StringBuilder();
                stringbuilder.Append(string.Format("{0}, {1}, {2}", Town, County, Postcode));
                return stringbuilder.ToString();
            }
        }

        /// <summary>
        /// Joins the street and town-onwards parts with ", "; an empty street part gives a leading
        /// ", ".
        /// </summary>
        public string FullOutletAddress
        {
            get
            {
                var stringbuilder = new StringBuilder();
                stringbuilder.Append(string.Format("{0}, {1}", OutletAddressStreet, OutletAddressTownOnwards));
                return stringbuilder.ToString();
            }
        }

        /// <summary>
        /// Nullable, so a visit with no accept value is told apart from one set to 0.
        /// </summary>
        [DataMember]
        public int? VisitAccepted { get; set; }

        [DataMember]
        public int OutletId { get; set; }

        [DataMember]
        public string Postcode2 { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string CampaignName { get; set; }

        [DataMember]
        public string ChainRefExternal { get; set; }

        [DataMember]
        public string Chain { get; set; }

        [DataMember]
        public int CallfileStatusId { get; set; }

        [DataMember]
        public int CampaignStatusId { get; set; }

        [DataMember]
        public DateTime VisitStartDateTime { get; set; }
    }
}
