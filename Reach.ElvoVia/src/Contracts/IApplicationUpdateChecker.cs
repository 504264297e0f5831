/*
 * Checks for an update, returning a bool paired with ApplicationDetail; flags control message
 * publishing and optional-update prompting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts
{
    public interface IApplicationUpdateChecker
    {
        Task<Tuple<bool, ApplicationDetail>> TryCheckForUpdate(IApplication application, bool publishMessage,
            bool showOptionalUpdatePrompt, CancellationToken token);
    }
}
