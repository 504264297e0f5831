/*
 * A BaseList of CallfileVisit items, serialized under the contract name in XmlElementName;
 * Preserve keeps all its members from being stripped by the Android linker.
 */
using System.Runtime.Serialization;
using Android.Runtime;

namespace Reach.ElvoVia.Data.Collections
{
    [Preserve(AllMembers = true)]
    [DataContract(Name = XmlElementName)]
    public class CallfileVisitCollection : BaseList<CallfileVisit>
    {
        public const string XmlElementName = "CallfileVisitCollection";

        public CallfileVisitCollection()
        {
        }
    }
}
