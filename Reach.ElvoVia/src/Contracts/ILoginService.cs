/*
 * Logs a user in from credentials under a cancellation token, logs out, and supplies a default
 * user.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Contracts
{
    public interface ILoginService
    {
        Task<LoginResult> Login(UserLoginCredentials credentials, CancellationToken ct);

        Task Logout();

        User GetDefaultUser();
    }
}
