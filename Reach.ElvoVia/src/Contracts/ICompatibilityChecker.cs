/*
 * Checks client and server compatibility for an application, returning the action to take,
 * cancellably.
 */
using System.Threading;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts
{
    public interface ICompatibilityChecker
    {
        CompatibilityCheckAction CheckClientAndServerCompatibility(IApplication application, CancellationToken token);
    }
}
