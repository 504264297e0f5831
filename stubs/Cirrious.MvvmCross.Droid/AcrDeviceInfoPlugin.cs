// Stand-in for the Acr DeviceInfo MvvmCross plugin (Acr.MvvmCross.Plugins.DeviceInfo and its .Droid part): the
// plugin loader that registers Acr.DeviceInfo's IHardware, run by the app's DeviceInfoPluginBootstrap (Reach.ElvoVia.Android).
using Acr.DeviceInfo;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Acr.MvvmCross.Plugins.DeviceInfo
{
    /// <summary>Registers IHardware -> Hardware unless one is registered.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IHardware>()) Mvx.RegisterSingleton<IHardware>(new Hardware());
        }
    }
}

namespace Acr.MvvmCross.Plugins.DeviceInfo.Droid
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
