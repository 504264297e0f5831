/*
 * A data-contract base that gives business objects a serialized deletion flag.
 */
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    public class BaseBusinessObject
    {
        [DataMember]
        public bool IsDeleted { get; set; }
    }
}
