/*
 * Android application object that sets up crash handling and holds app-wide state: the current
 * user and settings, the app version and the current activity. It also carries out platform
 * actions for shared code: notifications for pushed alerts, error screens, error upload,
 * self-update and restart. OnCreate stores the instance in a static so Current works, then hooks
 * two unhandled-exception sources into HandleException. HandleException routes each exception to
 * ProcessException, which logs it, shows an error screen or uploads it, and reports it to
 * Insights. Services are resolved from the Mvx container at call time; the lookups used during
 * error handling swallow resolution failures and yield null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android;
using Reach.ElvoVia.Contracts;
using System.IO;
using Cirrious.MvvmCross.Droid.Views;
using Reach.ElvoVia.Android.Services;
using Xamarin;
using Reach.ElvoVia.Services;
using Android.Graphics.Drawables;
using Android.Graphics;
using Serilog;
using Serilog.Sinks.RollingFileAlternate;
using Reach.ElvoVia.Contracts.PushMessaging;
using Reach.ElvoVia.Data;
using System.Threading.Tasks;
using System.Threading;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Support;
using Reach.ElvoVia.Enums;
using System.Net;
using Java.IO;
using Notification = Android.App.Notification;

namespace Reach.ElvoVia.Android
{
	/// <summary>
	/// Process-wide application instance, created by Android before any activity; it also
	/// implements IApplication for the shared code.
	/// </summary>
	[Application]
	public class MainApp : Application, IApplication
	{
		/// <summary>
		/// Set in OnCreate and read through the static Current property; it stays null until
		/// OnCreate has run.
		/// </summary>
		private static MainApp _current;
		/// <summary>
		/// Links the two unhandled-exception handlers so that one failure seen by both is processed
		/// only once (see HandleException).
		/// </summary>
		private bool _exceptionHandled;
		private User _user;
		private UserSettings _currentUserSettings;
		/// <summary>
		/// Lazily built tiled drawable, shared by every caller of BackgroundImage.
		/// </summary>
		private BitmapDrawable _backgroundImage;
		public static readonly string ApplicationSetupFilename = "BelreVan.BelreVan-Signed.apk";
		private const string MinimumRequiredServerVersion = "1.0.0.0";
		/// <summary>
		/// Cache filled on the first read of DisplayDetails and never rebuilt; later writes to it
		/// (such as UserId) persist.
		/// </summary>
		private IDictionary<string, string> _displayDetails;
		public MainApp (IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            try
            {
                // The static instance and the handlers are set up inside the try, so a failure
                // here is also written to the rolling log file before it is rethrown.
                base.OnCreate();

                _current = this;

	            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
	            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

	            Insights.Initialize("YOUR_INSIGHTS_API_KEY", this, false);
	            // A pending crash report that came from a crash during startup is purged; Wait
	            // blocks the callback until the purge finishes.
	            Insights.HasPendingCrashReport += (sender, isStartupCrash) =>
	            {
		            if (isStartupCrash) { Xamarin.Insights.PurgePendingCrashReports().Wait(); }
	            };

	            // VersionName from the installed package, exposed to shared code as
	            // CurrentVersion.
	            this.CurrentVersion = this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception exception)
            {
	            Log(exception);
                throw;
            }
        }

        /// <summary>
        /// Builds its own Serilog logger on the external-storage logs path instead of resolving
        /// IEventLog, so it works even when the Mvx container is not ready.
        /// </summary>
        private void Log(Exception e)
        {
            var storagePathProvider = new StoragePathProvider(global::Android.OS.Environment.ExternalStorageDirectory.ToString());
            var log = new SerilogEventLog(new LoggerConfiguration().WriteTo.RollingFileAlternate(storagePathProvider.LogsPath).CreateLogger());
            log.LogException(e, "Application encountered exception.");
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            this.HandleException(e.ExceptionObject as Exception, false);
        }

        /// <summary>
        /// Marking the throwable as handled stops the runtime's default crash handling after the
        /// error screen has been started.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            this.HandleException(e.Exception, true);

            e.Handled = true;
        }

        private void LogErrorInInsights(Exception exception)
        {
            Insights.Report(exception, new Dictionary<string, string> 
            { 
                { "Unhandled Message", exception.Message },
                { "Unhandled Stacktrace", exception.StackTrace },
            }, Insights.Severity.Critical);
        }

        /// <summary>
        /// Trace: a raiser exception, or any exception while the splash screen is current, is
        /// processed with the error screen and sets the flag. A later AppDomain report is then
        /// skipped once and the flag is cleared. An AppDomain report with the flag clear is
        /// processed without UI, which means it is uploaded.
        /// </summary>
        private void HandleException(Exception exception, bool isFromUnhandledExceptionRaiser)
        {
            if (isFromUnhandledExceptionRaiser || this.CurrentActivity is MvxSplashScreenActivity)
            {
                this.ProcessException(exception, true, true);
                _exceptionHandled = true;
            }
            else if (!_exceptionHandled)
            {
                this.ProcessException(exception, false, true);
            }
            else
            {
                _exceptionHandled = false;
            }
        }

        /// <summary>
        /// Swallows resolution errors, because the container may not be ready when a crash happens
        /// early; callers must handle null.
        /// </summary>
        private IEventLog TryGetEventLog()
        {
            try
            {
                return this.EventLog;
            }
            catch (Exception)
            {
            }
            return null;
        }

        private void ProcessException(Exception exception, bool displayFriendlyErrorUi, bool closeCurrentActivity)
        {
            var eventLog = this.TryGetEventLog();
            if (eventLog != null)
            {
                eventLog.LogException(exception, "Processing an unhandled exception.");
            }

            // The two branches do not overlap: with the UI shown, the upload only happens inside
            // DisplayGeneralErrorPrompt when there is no current activity.
            if (displayFriendlyErrorUi)
            {
                this.DisplayGeneralErrorPrompt(closeCurrentActivity, exception.Message, exception.StackTrace);
            }
            else
            {
                this.AttemptToUploadError(exception.Message, exception.StackTrace);
            }

            this.LogErrorInInsights(exception);
        }

        /// <summary>
        /// Null when the lifecycle manager cannot be resolved or has no current activity.
        /// </summary>
        public Activity CurrentActivity
        {
            get 
            { 
                var lifeCycleManager = this.GetLifecycleManager();
                if(lifeCycleManager == null)
                {
                    return null;
                }

                return lifeCycleManager.GetCurrentActivity(); 
            }
        }

        public static MainApp Current
        {
            get { return _current; }
        }

	    public BitmapDrawable BackgroundImage
	    {
		    get
		    {
			    // Decoded once from the bg_panel resource, then set to repeat along both axes so
			    // it tiles over any view size.
			    if (_backgroundImage == null)
			    {
				    _backgroundImage = new BitmapDrawable(BitmapFactory.DecodeResource(Resources, Resource.Drawable.bg_panel));
				    _backgroundImage.SetTileModeXY(Shader.TileMode.Repeat, Shader.TileMode.Repeat);
			    }

				return _backgroundImage;
		    }
	    }

		/// <summary>
		/// NewTask is required because the intent may be started from the application context
		/// rather than from an activity.
		/// </summary>
		public void DisplayGeneralErrorPrompt(bool andCloseCurrentActivity, string errorMessage, string stackTrace)
		{
			var displayError = new Intent(this, typeof(GenericErrorActivity));
			displayError.AddFlags(ActivityFlags.NewTask);

			displayError.PutExtra(GenericErrorActivity.ErrorMessageKey, errorMessage);
			displayError.PutExtra(GenericErrorActivity.ErrorStackTraceKey, stackTrace);

			Activity currentActivity = this.CurrentActivity;
			if (currentActivity != null)
			{
				// When asked to close it, the failing activity is finished before the error
				// activity is launched from it.
				if (andCloseCurrentActivity)
				{
					currentActivity.Finish();
				}

				currentActivity.StartActivity(displayError);
			}
			else
			{
				global::Android.App.Application.Context.StartActivity(displayError);

				// We don't have any current activity so we need to send back the error details
				this.AttemptToUploadError(errorMessage, stackTrace);
			}
		}

		public void AttemptToUploadError(string errorMessage, string stackTrace)
		{
			// Null or empty messages are ignored, so nothing is posted.
			if (string.IsNullOrEmpty(errorMessage) == false)
			{
				var supportTasks = this.GetSupportTasks();
				if (supportTasks == null)
				{
					// Fallback when the container cannot supply ISupportTasks; it is built with
					// every dependency null.
					supportTasks = new SupportTasks(
						                   null, // EventLog
						                   null, // FileSystem
						                   null, // StoragePathProvider
						                   null, // MainApp, ignored
						                   null); // SyncManager
				}
				
				// Runs in the background and is not awaited, so this method returns before the
				// upload completes.
				Task.Run(() => supportTasks.PostDeviceFilesToWebserver(errorMessage, stackTrace, CancellationToken.None));
			}
		}

		/// <summary>
		/// Runs on the UI thread of the current activity when there is one; otherwise it runs
		/// synchronously on the calling thread.
		/// </summary>
		public void DisplayAlert(UserAlertPushMessage message)
		{
			var activity = this.CurrentActivity;
			Action showAlert = (() =>
				{
					Intent resultIntent;
					// The tap target depends on login state at the moment the alert is shown, not
					// at the moment it is tapped.
					if (this.CurrentUser != null && this.CurrentUser.IsLoggedIn)
						resultIntent = new Intent(this, typeof(HomeView));
					else
						resultIntent = new Intent(this, typeof(LoginView));

					resultIntent.AddFlags(ActivityFlags.ClearTop);
					// MessageId is both the PendingIntent request code and the notification id, so
					// a second alert with the same id replaces the first; CancelCurrent drops the
					// older PendingIntent.
					PendingIntent resultPendingIntent = PendingIntent.GetActivity(this, message.MessageId, resultIntent, PendingIntentFlags.CancelCurrent);

					var notification = new Notification.Builder(this).SetContentTitle(Resources.GetString(Resource.String.notifications_new_message_title))
						.SetContentText(Resources.GetString(Resource.String.notifications_dialog_new_message_text))
						.SetSmallIcon(Resource.Drawable.ic_launcher)
						.SetContentIntent(resultPendingIntent)
	                    .SetAutoCancel(true)
						.Notification;
					var manager = GetSystemService(NotificationService) as NotificationManager;
					if(manager != null)
					    manager.Notify(message.MessageId, notification);

					// The alert is stored for the message's user whether or not that user is
					// signed in; only a matching current user gets HasNotifications set.
					Mvx.Resolve<INotificationData>().Insert(new Reach.ElvoVia.Data.Notification { UserId = message.UserId, NotificationText = message.AlertText, SentOn = message.SentOn, ReceivedOn = DateTime.Now });
					if (this.CurrentUser != null && this.CurrentUser.UserId == message.UserId)
						this.CurrentUser.HasNotifications = true;
				});
			if (activity != null)
    			activity.RunOnUiThread(showAlert);
					
			else
				showAlert();
		}

		public string CurrentVersion { get; private set; }
		public string MinRequiredServerVersion { get { return MinimumRequiredServerVersion; } }
		/// <summary>
		/// Reads DisplayDetails, so it fills the cache on first use and also prints any keys added
		/// later, such as UserId.
		/// </summary>
		public void WriteDeviceDetailsToLog()
		{
			this.EventLog.Log(EventSeverity.Debug, "****** ANDROID RELATED DEVICE DETAILS ************");
			foreach (var keyValPair in this.DisplayDetails)
			{
				this.EventLog.Log(EventSeverity.Debug, "{0} - {1}", keyValPair.Key, keyValPair.Value);
			}
		}

		public void Restart()
		{
			int pendingIntentId = 123456;

			Intent startActivity = new Intent(this, typeof(SplashScreen));
			PendingIntent pendingIntent = PendingIntent.GetActivity(this, pendingIntentId, startActivity, PendingIntentFlags.CancelCurrent);
			var mgr = (AlarmManager)GetSystemService (Context.AlarmService);
			// The alarm is set for 200 ms after the current wall-clock time, so SplashScreen is
			// launched in a new process after Exit(0) ends this one.
			mgr.Set(AlarmType.Rtc, Java.Lang.JavaSystem.CurrentTimeMillis() + 200, pendingIntent);

			Java.Lang.JavaSystem.Exit(0);
		}

		/// <summary>
		/// The first callback stores the GCM registration id in the persisted application settings;
		/// the second dispatches incoming messages by name.
		/// </summary>
		public void RegisterForPushMessages(IPushMessagingManager pushManager)
		{
			pushManager.EnsureDeviceRegistered((regInfo) =>
				{
					// NOTE: We have to get the ApplicationSettings data fresh from the Repo because the DataCache is only
					// storing a snapshot instance of the ApplicationSettings data.
					var appSettings = ApplicationSettings.Current;
					appSettings.GcmRegistrationId = regInfo.GcmRegistrationId;
					this.GetAppSettingsData().Update(appSettings);
				},
				(pushMessage) =>
				{
					switch (pushMessage.Name)
					{
						// Only AlertText messages are handled; any other name falls through the
						// switch and does nothing.
						case PushMessageName.AlertText:
							{
								this.DisplayAlert((UserAlertPushMessage)pushMessage);
							}
							break;
				}
            });
		}

		public User CurrentUser
		{
			get { return _user; }
			set { _user = value; }
		}

		public UserSettings CurrentUserSettings
		{
			get { return _currentUserSettings; }
			set { _currentUserSettings = value; }
		}

		public IView CurrentView
		{
			get { return this.CurrentActivity as IView; }
		}

		public async Task DownloadAndInstallUpdate(string setupUrl)
		{
			// Do the actual download
			using var webClient = new WebClient();
			var uri = new Uri(setupUrl);
			// The APK is saved at the root of external storage under the fixed setup filename, and
			// the install intent below points at that same path.
			var destinationPath = Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.ToString(), ApplicationSetupFilename);
			await webClient.DownloadFileTaskAsync(uri, destinationPath);

			// Force the App Store/Install process
			var currentActivity = this.CurrentActivity;
			Intent intent = new Intent(global::Android.Content.Intent.ActionInstallPackage);
			var file = new Java.IO.File(Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.ToString(), ApplicationSetupFilename));
			intent.SetDataAndType(global::Android.Net.Uri.FromFile(file), "application/vnd.android.package-archive");
			intent.AddFlags(ActivityFlags.NewTask);

			// The current activity is finished before the system installer is launched from the
			// application context, which is why NewTask is added.
			if (currentActivity != null)
				currentActivity.Finish();

			this.StartActivity(intent);
		}

		public IDictionary<string, string> DisplayDetails
		{
			get
			{
				// Built on first read from the current resources and build info; later
				// configuration changes are not reflected.
				if (_displayDetails == null)
				{
					_displayDetails = new Dictionary<string, string>();
					var displayMetrics = this.Resources.DisplayMetrics;
					var config = this.Resources.Configuration;
					_displayDetails.Add("Screen_Density", displayMetrics.Density.ToString());
					_displayDetails.Add("Screen_Density_DPI", displayMetrics.DensityDpi.ToString());
					_displayDetails.Add("Screen_Scaled_Factor_for_fonts", displayMetrics.ScaledDensity.ToString());
					_displayDetails.Add("Screen_Height_(Pixels)", displayMetrics.HeightPixels.ToString());
					_displayDetails.Add("Screen_Width_(Pixels)", displayMetrics.WidthPixels.ToString());
					_displayDetails.Add("Screen_Height_in_DP", config.ScreenHeightDp.ToString());
					_displayDetails.Add("Screen_Width_in_DP", config.ScreenWidthDp.ToString());
					_displayDetails.Add("Screen_Pixels_per_inch_(x)", displayMetrics.Xdpi.ToString());
					_displayDetails.Add("Screen_Pixels_per_inch_(y)", displayMetrics.Ydpi.ToString());
					_displayDetails.Add("SDK_API_Version", Build.VERSION.Sdk);
					_displayDetails.Add("SDK_API_Version_Name", Build.VERSION.SdkInt.ToString());
					_displayDetails.Add("Device_Model", Build.Model);
                    _displayDetails.Add("Android_Version", Build.VERSION.Release);
				}

				return _displayDetails;
			}
		}

		/// <summary>
		/// Resolved from Mvx on every access, so it throws if IEventLog is not registered;
		/// TryGetEventLog wraps this.
		/// </summary>
		public IEventLog EventLog { get { return Mvx.Resolve<IEventLog>(); } }

		private IApplicationSettingsData GetAppSettingsData()
		{
			return Mvx.Resolve<IApplicationSettingsData>();
		}

		/// <summary>
		/// Returns null rather than throwing when the lifecycle manager cannot be resolved.
		/// </summary>
		private IDroidViewLifecycleManager GetLifecycleManager()
		{
			IDroidViewLifecycleManager manager = null;
			try
			{
				manager = Cirrious.CrossCore.Mvx.Resolve<IDroidViewLifecycleManager>();
			}
			catch (Exception)
			{
			}
			return manager;
		    
		}

		/// <summary>
		/// Returns null on resolution failure; AttemptToUploadError then builds its own
		/// SupportTasks.
		/// </summary>
		private ISupportTasks GetSupportTasks()
		{
			ISupportTasks supportTasks = null;
			try
			{
				supportTasks = Cirrious.CrossCore.Mvx.Resolve<ISupportTasks>();
			}
			catch (Exception)
			{
			}
			return supportTasks;
		}

		/// <summary>
		/// Requires CurrentUser to be set. UserId is written into the cached DisplayDetails with
		/// the indexer, so repeated calls overwrite it instead of throwing on a duplicate key.
		/// </summary>
		public void LogDisplayAndUserDetailsInInsights()
		{
			var displayDetails = this.DisplayDetails;
			displayDetails["UserId"] = Current.CurrentUser.Id.ToString();
			Insights.Identify(this.CurrentUser.Email, displayDetails);
		}
	}
}
