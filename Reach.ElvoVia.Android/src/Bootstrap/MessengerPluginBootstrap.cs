/*
 * Makes the MvvmCross plugin bootstrap load the Messenger plugin.
 */
using Cirrious.CrossCore.Plugins;

namespace Reach.ElvoVia.Android.Bootstrap
{
    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }
}
