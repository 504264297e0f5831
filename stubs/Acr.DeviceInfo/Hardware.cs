// Stand-in for Acr.DeviceInfo: IHardware read from the machine the app runs on (registered by the DeviceInfo plugin).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Acr.DeviceInfo
{
    public class Hardware : IHardware
    {
        public string Model
        {
            get { return Environment.MachineName; }
        }

        /// <summary>Stable for this machine and user: a GUID made from their names.</summary>
        public string DeviceId
        {
            get { return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToString(); }
        }

        public string OperatingSystem
        {
            get { return Environment.OSVersion.VersionString; }
        }
    }
}
