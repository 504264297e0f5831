/*
 * Describes a device and its installed app for exchange as a data contract named "Device",
 * carrying identifiers, operating system, model, push messaging registration id and app version.
 */
using System.Runtime.Serialization;

namespace Reach.ElvoVia.Data.WebDto
{
    [DataContract(Name = "Device")]
    public class Device
    {
        public Device()
        {
        }

        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string OperatingSystem { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string PushMessagingRegistrationId { get; set; }

        /// <summary>
        /// The app version is sent both as a number and as a name.
        /// </summary>
        [DataMember]
        public int AppVersionNumber { get; set; }

        [DataMember]
        public string AppVersionName { get; set; }
    }
}
