
/*
 * A BaseList of Campaign items, serialized under the contract name in XmlElementName; Preserve
 * keeps all its members from being stripped by the Android linker.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Android.Runtime;

namespace Reach.ElvoVia.Data.Collections
{
    [DataContract(Name = XmlElementName)]
    [Preserve(AllMembers = true)]
    public class CampaignCollection : BaseList<Campaign>
    {
        public const string XmlElementName = "CampaignCollection";

        public CampaignCollection()
        {
        }
    }
}
