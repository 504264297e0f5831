/*
 * Holds login email, password and the remember-password choice as data-contract members.
 */
using System.Runtime.Serialization;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [DataContract]
    [Preserve(AllMembers = true)]
    public class UserLoginCredentials
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool RememberPassword { get; set; }
    }
}
