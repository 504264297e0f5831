/*
 * Resets the application, optionally with a new server id, exposing status and a message.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IApplicationResetService
    {
        BusyStatus Status { get; }
        string StatusMessage { get; set; }

        void BeginResetApplicationAsync(int? newServerId = null);
        void ResetApplication(int? newServerId = null);
    }
}
