/*
 * Makes the MvvmCross plugin bootstrap load the JsonLocalisation plugin.
 */
using Cirrious.CrossCore.Plugins;

namespace Reach.ElvoVia.Android.Bootstrap
{
    public class JsonLocalisationPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.JsonLocalisation.PluginLoader>
    {
    }
}
