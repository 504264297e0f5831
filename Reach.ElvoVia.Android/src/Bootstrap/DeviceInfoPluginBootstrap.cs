/*
 * Makes the MvvmCross plugin bootstrap load the DeviceInfo plugin.
 */
using Cirrious.CrossCore.Plugins;

namespace Reach.ElvoVia.Android.Bootstrap
{
    public class DeviceInfoPluginBootstrap
        : MvxPluginBootstrapAction<Acr.MvvmCross.Plugins.DeviceInfo.PluginLoader>
    {
    }
}
