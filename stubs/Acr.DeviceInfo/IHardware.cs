// Stand-in for Acr.DeviceInfo: the device details read by the core (SyncViewModel, RegisterDeviceSyncTask).
namespace Acr.DeviceInfo
{
    public interface IHardware
    {
        string Model { get; }
        string DeviceId { get; }
        string OperatingSystem { get; }
    }
}

namespace Acr.DeviceInfo
{
    // The library's Android resource class; the app's Resource.UpdateIdValues() copies its ids into it.
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
