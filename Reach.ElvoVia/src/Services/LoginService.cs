/*
 * Logs users in against the local user store first and the remote API second. It keeps the API
 * credential store, the current user and that user's settings in step. A local password match
 * succeeds with no network call. Otherwise the plain password goes to the API, and on success the
 * server's user details are copied into the local row. LogUserIn then persists the user, sets the
 * notification flag, makes the user current and leaves the API holding the email with the stored
 * hash. Logout reverses the current-user state on a background task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Services
{
    public class LoginService : ILoginService
    {
        private readonly IUserData _UserData;
        private readonly IRestApi _RestApi;
        private readonly IApplication _Application;
        private readonly IUserSettingsData _UserSettingsData;
        private readonly INotificationData _NotificationData;
        private readonly ISecureHasher _Hasher;

        public LoginService(IUserData userData, IUserSettingsData userSettingsData, IRestApi restApi,
            IApplication application, INotificationData notificationData, ISecureHasher hasher)
        {
            _UserData = userData;
            _RestApi = restApi;
            _Application = application;
            _UserSettingsData = userSettingsData;
            _NotificationData = notificationData;
            _Hasher = hasher;
        }

        public async Task<LoginResult> Login(UserLoginCredentials credentials, CancellationToken ct)
        {
            _RestApi.CredentialStore.ClearCredentials();

            return await ValidateUserDetails(credentials, ct);
        }

        public Task Logout()
        {
            return Task.Run(() =>
            {
                var user = _Application.CurrentUser;
                if (user != null)
                {
                    user.IsLoggedIn = false;
                    _UserData.Update(user);
                }

                // This clears both the current user and their settings even when no user was set.
                SetCurrentLoggedInUser(null);
            });
        }

        private async Task<LoginResult> ValidateUserDetails(UserLoginCredentials credentials, CancellationToken token)
        {
            var dbUser = _UserData.GetUserByEmail(credentials.Email);

            bool isNewUser = dbUser == null;

            // A local mismatch does not fail here. It falls through to the API, so a password
            // changed on the server is still accepted.
            if (!isNewUser && CheckPassword(credentials, dbUser))
            {
                dbUser.RememberPassword = credentials.RememberPassword;
                LogUserIn(dbUser, false);
                return new LoginResult {User = dbUser, Code = LoginCodes.Authorised };
            }

            // false marks the password as plain text, unlike the hashed credential that LogUserIn
            // stores afterwards.
            var webServiceResult = await CheckWebServiceLogin(credentials, false, token);

            var user = webServiceResult.Item1;
            var result = webServiceResult.Item2;

            if (user != null && result == LoginCodes.Authorised)
            {
                if (isNewUser)
                    dbUser = new User();

                // Rememeber tick must be akin to what the user entered
                dbUser.RememberPassword = credentials.RememberPassword;

                dbUser.UserId       = user.UserId;
                dbUser.Email        = user.Email;
                // Salt and hash are taken from the server so that CheckPassword can verify the
                // same password offline next time.
                dbUser.Salt         = user.Salt;
                dbUser.NameFirst    = user.NameFirst;
                dbUser.NameMiddle   = user.NameMiddle;
                dbUser.NameSurname  = user.NameSurname;
                dbUser.OrganisationId = user.OrganisationId;

                dbUser.SupportRequestForDbAndLogs = user.SupportRequestForDbAndLogs;
                dbUser.SupportRequestForOverridingDb = user.SupportRequestForOverridingDb;

                dbUser.PasswordHash = user.PasswordHash;

                LogUserIn(dbUser, isNewUser);
                return new LoginResult { User = dbUser, Code = result };
            }

            // Any other outcome leaves no user current and returns the API's code with a null
            // user.
            SetCurrentLoggedInUser(null);
            return new LoginResult {User= null, Code = result};
        }

        private async Task<Tuple<User, LoginCodes>> CheckWebServiceLogin(UserLoginCredentials credentials,
            bool isPasswordHashed, CancellationToken token)
        {
            // Clearing first leaves exactly this one credential in the store for the call.
            _RestApi.CredentialStore.ClearCredentials();
            _RestApi.CredentialStore.AddCredential(credentials.Email, credentials.Password, isPasswordHashed);

            return await _RestApi.Login(token);
        }

        private void LogUserIn(User user, bool isNewUser)
        {
            user.IsLoggedIn = true;

            if (user.LastLoggedIn.Date.Equals(DateTime.Now.Date))
                user.LastLoggedIn = DateTime.Now;

            // isNewUser picks insert for a user first seen through the API, and update for an
            // existing local row.
            if (isNewUser)
                _UserData.Insert(user);
            else
                _UserData.Update(user);

            CheckUserNotifications(user);
            SetCurrentLoggedInUser(user);

            // This swaps the plain-password credential for the email and stored hash, flagged as
            // hashed, for later API calls.
            _RestApi.CredentialStore.ClearCredentials();
            _RestApi.CredentialStore.AddCredential(user.Email, user.PasswordHash, true);
        }

        private bool CheckPassword(UserLoginCredentials credentials, User dbUser)
        {
            // Some older DB's do not have salt or hashed password.
            if (string.IsNullOrEmpty(dbUser.Salt) && dbUser.PasswordHash == credentials.Password)
                return true;

            // For example, with a non-empty salt the typed password is hashed with that salt, and
            // the result must equal the stored hash exactly.
            var specificPasswordHash = _Hasher.HashPassword(credentials.Password, dbUser.Salt);

            if (dbUser.PasswordHash.Equals(specificPasswordHash))
                return true;

            return false;
        }

        private void SetCurrentLoggedInUser(User user)
        {
            _Application.CurrentUser = user;

            // Settings are looked up by the local Id key, while notifications use the server
            // UserId.
            if (user != null)
                _Application.CurrentUserSettings = _UserSettingsData.GetUserSettings(user.Id);
            else
                _Application.CurrentUserSettings = null;

        }

        public User GetDefaultUser()
        {
            return _UserData.GetUserInDb();
        }

        private void CheckUserNotifications(User user)
        {
            // HasNotifications is true when at least one notification exists for the user's server
            // id.
            user.HasNotifications = _NotificationData.GetNotificationsForUser(user.UserId).Any();
        }
    }
}
