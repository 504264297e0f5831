/*
 * Posts device files with error details, or overrides the database, each returning a SyncCodes
 * value.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts
{
    public interface ISupportTasks
    {
        Task<SyncCodes> PostDeviceFilesToWebserver(string errorMessage, string errorStackTrace, CancellationToken ct);
        Task<SyncCodes> OverrideDatabase(CancellationToken ct);
    }
}
