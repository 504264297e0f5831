/*
 * Carries a login outcome: the user and the resulting code.
 */
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Services
{
    public class LoginResult
    {
        public User User { get; set; }
        public LoginCodes Code { get; set; }
    }
}
