/*
 * Makes the MvvmCross plugin bootstrap load the Json plugin.
 */
using Cirrious.CrossCore.Plugins;

namespace Reach.ElvoVia.Android.Bootstrap
{
    public class JsonPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.Json.PluginLoader>
    {
    }
}
