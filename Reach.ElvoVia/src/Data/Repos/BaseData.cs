using Android.Runtime;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    /// <summary>
    /// Extend this base class to create a "table controller" for any sqlite data object
    /// </summary>
    public class BaseData
    {
        /// <summary>
        /// Gets the DataConnection instance on which the repositories will be operating
        /// </summary>
        public static ISqlDatabase Database
        {
            // Resolved on every access, so this always gives whatever ISqlDatabase is currently
            // registered with MvvmCross.
            get { return Mvx.Resolve<ISqlDatabase>(); }
        }

        public static IFileSystem FileSystem
        {
            // Also resolved on every access, with no caching.
            get { return Mvx.Resolve<IFileSystem>(); }
        }
    }
}
