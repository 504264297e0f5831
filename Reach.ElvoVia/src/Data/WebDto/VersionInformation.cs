/*
 * Carries the server version and the minimum required client version as strings.
 */
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data.WebDto
{
    [DataContract]
    public class VersionInformation
    {
        [DataMember]
        public string ServerVersion { get; set; }

        [DataMember]
        public string MinRequiredClientVersion { get; set; }
    }
}
