/*
 * Runs startup actions through a Task or a void call, reports read-only status, and checks for
 * updates cancellably.
 */
using System.Threading.Tasks;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts
{
    public interface IApplicationStartupService
    {
        BusyStatus Status { get; }
        string StatusMessage { get; }

        Task BeginStartupActionsAsync();
        void BeginStartupActions();
        Task<ApplicationDetail> CheckForApplicationUpdate(System.Threading.CancellationToken token);
    }
}
