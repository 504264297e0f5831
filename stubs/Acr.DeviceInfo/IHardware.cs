// Stand-in for Acr.DeviceInfo: the device details read by 001 (SyncViewModel, RegisterDeviceSyncTask).
namespace Acr.DeviceInfo
{
    public interface IHardware
    {
        string Model { get; }
        string DeviceId { get; }
        string OperatingSystem { get; }
    }
}
