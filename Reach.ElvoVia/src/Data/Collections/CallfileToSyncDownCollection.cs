/*
 * Declares a data-contract type with no members, serialized under the contract name held in its
 * own XmlElementName constant.
 */
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data.Collections
{
    [DataContract(Name = XmlElementName)]
    public class CallfileToSyncDownCollection
    {
        public const string XmlElementName = "CallfileToSyncDownCollection";

        public CallfileToSyncDownCollection()
        {
        }
    }
}
