/*
 * Makes the MvvmCross plugin bootstrap load the ResourceLoader plugin.
 */
using Cirrious.CrossCore.Plugins;

namespace Reach.ElvoVia.Android.Bootstrap
{
    public class ResourceLoaderPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.ResourceLoader.PluginLoader>
    {
    }
}
