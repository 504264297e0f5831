/*
 * A stored device settings row, exposed as a lazily loaded process-wide cache. Current loads the
 * row through the container-resolved settings store, attaches its Server by ServerId, and keeps it
 * until InvalidateCache clears it. Both members lock the same object, so a reset never interleaves
 * with a load.
 */
using Cirrious.CrossCore;
using Android.Runtime;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class ApplicationSettings : IModelObject, IDeviceModelObject
    {
        public ApplicationSettings()
        {

        }

        [PrimaryKey]
        public int Id { get; set; }
        public string GcmSenderId { get; set; }

        public int ServerId { get; set; }

        public string GcmRegistrationId { get; set; }

        /// <summary>
        /// This is not a column, and it is only filled when Current loads the settings, so
        /// instances obtained any other way leave it null.
        /// </summary>
        [Ignore]
        public Server Server { get; private set; }

        private static object _lock = new object();
        private static ApplicationSettings _Settings = null;
        public static ApplicationSettings Current
        {
            get
            {
                lock (_lock)
                {
                    // A null load is not cached, so every later read tries the load again.
                    if (_Settings == null)
                    {
                        _Settings = ApplicationSettingsData.GetApplicationSettings();

                        if (_Settings != null)
                        {
                            _Settings.Server = ServerData.GetServer(_Settings.ServerId);
                        }
                    }
                    return _Settings;
                }
            }
        }

        public static void InvalidateCache()
        {
            lock (_lock)
            {
                _Settings = null;
            }
        }

        public static IApplicationSettingsData ApplicationSettingsData
        {
            get { return Mvx.Resolve<IApplicationSettingsData>(); }
        }

        public static IServerData ServerData
        {
            get { return Mvx.Resolve<IServerData>(); }
        }
    }
}
