/*
 * Sync step that logs in through the REST API. It stops with a matching SyncCodes value on no
 * connection, on failure or on an unauthorised answer. Otherwise it copies the two support-request
 * flags from the returned user onto the current user, where CheckUserRequiresSupportFilesSyncTask
 * reads them.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;


namespace Reach.ElvoVia.ViewModels.SyncTask
{
	public class CheckLoginSyncTask : BaseSyncTask
	{
		private IEventLog _EventLog;
		private IApplication _Application;
		private IRestApi _RestApi;
		private ITextProvider _TextProvider;

		public CheckLoginSyncTask(IEventLog eventLog, IApplication application, IRestApi restApi, ITextProvider textProvider)
		{
			_EventLog = eventLog;
			_Application = application;
			_RestApi = restApi;
			_TextProvider = textProvider;
		}

		protected async override Task<bool> ExecuteTask(CancellationToken token)
		{
			var result = await _RestApi.Login(token);

			var resultcode = result.Item2;
			if (resultcode.Equals(Enums.LoginCodes.NoConnection))
			{
				_EventLog.Log(Services.EventSeverity.InformationOnly, "Connection to web service failed");
				SyncCodes = Enums.SyncCodes.NoConnection;
				return false;
			}
			if (resultcode.Equals(Enums.LoginCodes.Failed))
			{
				_EventLog.Log(Services.EventSeverity.InformationOnly, "Connection to web service failed");
				SyncCodes = Enums.SyncCodes.Failed;
				return false;
			}

			// Cancellation is checked only after the connection results, so a cancelled login that
			// also failed to connect returns false rather than throwing.
			token.ThrowIfCancellationRequested();
			
			if (resultcode.Equals(Enums.LoginCodes.Unauthorised))
			{
				_EventLog.Log(Services.EventSeverity.InformationOnly, "Login for emailaddress '{EmailAddress}' to web service failed, user details must have changed on GC. Logging user out for new credentials", _Application.CurrentUser.Email);
				// Clears the logged-in state of the current user, and the Unauthorised code
				// reports the cause.
				_Application.CurrentUser.IsLoggedIn = false;
				SyncCodes = Enums.SyncCodes.Unauthorised;
				return false;
			}
		    var user = result.Item1;
		    // When the result has no user, the existing flags are kept.
		    if (user != null)
		    {
                _Application.CurrentUser.SupportRequestForDbAndLogs = user.SupportRequestForDbAndLogs;
                _Application.CurrentUser.SupportRequestForOverridingDb = user.SupportRequestForOverridingDb;
            }
            
			SyncCodes = Enums.SyncCodes.Successful;
			return true;
		}

		protected override string GetCurrentStatusMessage()
		{
			if (IsBusy)
			{
				// Execute clears IsBusy before setting IsComplete, so during a run IsComplete is
				// true only if ResetStatus was not called after a previous run.
				if (!IsComplete)
				{
					return _TextProvider.GetLocalisedString("BusyStatusMessageAuthenticating", "SyncViewModel");
				}
				else
				{
					return _TextProvider.GetLocalisedString("BusyStatusMessageAuthenticatingComplete", "SyncViewModel");
				}
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
