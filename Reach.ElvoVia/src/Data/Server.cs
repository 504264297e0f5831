/*
 * Maps a stored server with a name and SyncUrl. Id has no AutoIncrement, so each row's Id must be
 * supplied before insert.
 */
using Android.Runtime;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    /// <summary>
    /// Server row; ApplicationSettings picks one by ServerId.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Server : IModelObject, IDeviceModelObject
    {
        public Server()
        {

        }

        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }

        public string SyncUrl { get; set; }
    }
}
