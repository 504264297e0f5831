/*
 * Runs the sync screen. On Start it first asks the update checker whether a mandatory update
 * exists, and if so it downloads and installs that update instead of syncing. Otherwise it runs an
 * ordered list of sync tasks on a background thread under one CancellationTokenSource, and the
 * first task that reports failure ends the run with that task's code. A continuation sorts the
 * outcome into faulted, cancelled or finished, disposes the token source and hands the code to
 * LoadNextScreen, which shows a localised modal and then navigates. Abort, logout and the home
 * screen all cancel through AbortSync, and the final code is saved to the state bundle so the
 * outcome can be replayed after the view is recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reach.ElvoVia.Contracts.Repos;
using System.Threading.Tasks;
using System.Threading;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.ViewModels.SyncTask;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.ViewModels
{
    /// <summary>
    /// Sync ViewModel that holds the majority of the sync business logic
    /// </summary>
    [ClearTop]
    public class SyncViewModel
        : BaseViewModel
    {
        /// <summary>
        /// Created for each run in BeginSync and set back to null by that run's continuation. While
        /// it is non-null, CanSync returns false, so it doubles as the "sync in progress" flag for
        /// the sync command. AbortSync signals cancellation through it.
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource;
        private bool _IsBusy;

        private readonly MvxCommand _SyncCommand;
        private readonly MvxCommand _AbortSyncCommand;
        private DateTime _SyncTime;
        private readonly IRestApi _RestApi;
        private readonly Acr.DeviceInfo.IHardware _Hardware;
        private readonly IUserData _UserData;
        private readonly ICompatibilityChecker _CompatibilityChecker;
        private readonly IApplicationUpdateChecker _UpdateChecker;
        private readonly ISyncManager _SyncManager;
        private readonly IOutletData _OutletData;
        private readonly ICampaignData _CampaignData;
        private readonly ICampaignUserActionsData _CampaignUserActionsData;
        private readonly IStoragePathProvider _StoragePathProvider;
        private readonly IFileSystem _FileSystem;
        private readonly ICallfileData _CallFileData;
        private readonly IAppVersionInfo _appVersionInfo;
        /// <summary>
        /// Read by LoadNextScreen and NavigateTo. When it is true they skip showing the outcome
        /// modal or the next view model, but NavigateTo still closes this screen.
        /// </summary>
        private bool _isNavigatedAway = false;
        private bool _returnToHomeScreen = false;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="restApi"></param>
        /// <param name="hardware"></param>
        /// <param name="userData"></param>
        /// <param name="compatibilityChecker"></param>
        /// <param name="updateChecker"></param>
        /// <param name="syncManager"></param>
        /// <param name="campaignData"></param>
        /// <param name="outletData"></param>
        /// <param name="appVersionInfo"></param>
        public SyncViewModel(
            ViewModelContext context,
            IRestApi restApi,
            Acr.DeviceInfo.IHardware hardware,
            IUserData userData,
            ICompatibilityChecker compatibilityChecker,
            IApplicationUpdateChecker updateChecker,
            ISyncManager syncManager,
            ICampaignData campaignData,
            IOutletData outletData,
            ICampaignUserActionsData campaignUserActionsData,
            IStoragePathProvider storagePathProvider,
            IFileSystem fileSystem,
            ICallfileData callFileData,
            IAppVersionInfo appVersionInfo)
            : base(context)
        {
            // The Task returned by BeginSync is discarded here. Enablement follows CanSync and is
            // refreshed when the token source is cleared or when IsBusy changes.
            _SyncCommand = new MvxCommand(() => BeginSync(), CanSync);
            _AbortSyncCommand = new MvxCommand(DoAbortSync, CanAbortSync);
            _RestApi = restApi;
            _Hardware = hardware;
            _UserData = userData;
            _CompatibilityChecker = compatibilityChecker;
            _UpdateChecker = updateChecker;
            _SyncManager = syncManager;
            _OutletData = outletData;
            _CampaignData = campaignData;
            _CampaignUserActionsData = campaignUserActionsData;
            _StoragePathProvider = storagePathProvider;
            _FileSystem = fileSystem;
            _CallFileData = callFileData;
            _appVersionInfo = appVersionInfo;
            // The list must exist before PopulateTasks adds to it. It is assigned to the field
            // directly, so no property-changed event fires during construction.
            _SyncTasks = new List<ISyncTask>();

            PopulateTasks();            
        }

        /// <summary>
        /// Populates the sync tasks to be executed during the synchronise phase
        /// </summary>
        private void PopulateTasks()
        {
            // Order matters because Synchronise runs these tasks in list order and stops at the
            // first one that fails. For example, a failed login check returns its code before
            // compatibility, support files, device registration, upload or download are attempted.
            var checkLoginSyncTask = new CheckLoginSyncTask(Context.EventLog, Context.Application, _RestApi, Context.TextProvider);
            _SyncTasks.Add(checkLoginSyncTask);

            var checkCompatibilitySyncTask = new CheckCompatibilitySyncTask(Context.EventLog, Context.Application, _CompatibilityChecker, Context.TextProvider);
            _SyncTasks.Add(checkCompatibilitySyncTask);

            var checkUserRequiresSupportFilesSyncTask = new CheckUserRequiresSupportFilesSyncTask(Context.EventLog, Context.Application, _StoragePathProvider, _FileSystem, _SyncManager, Context.TextProvider, Context.SupportTasks);
            _SyncTasks.Add(checkUserRequiresSupportFilesSyncTask);

            var registerDeviceSyncTask = new RegisterDeviceSyncTask(Context.EventLog, _Hardware, _SyncManager, Context.TextProvider, _appVersionInfo);
            _SyncTasks.Add(registerDeviceSyncTask);

            // Upload sits before download in the list, so pending local data is sent before server
            // data is fetched in the same run.
            var uploadDataSyncTask = new UploadDataSyncTask(Context.EventLog, Context.Application, _SyncManager, Context.TextProvider);
            _SyncTasks.Add(uploadDataSyncTask);

            var downloadDataSyncTask = new DownloadDataSyncTask(Context.EventLog, Context.Application, _SyncManager, Context.TextProvider, _CampaignData, _OutletData, _StoragePathProvider, _CampaignUserActionsData, _CallFileData);
            _SyncTasks.Add(downloadDataSyncTask);
        }

        public void Init(SyncViewModelNavigationOptions options)
        {
            // A null options object counts as false. Without options, a successful sync therefore
            // leads to the home screen.
            this.LoadAcceptVisitsScreenAfterSync = options != null && options.GoToAcceptVisitsScreenAfterSync;
        }

        /// <summary>
        /// Leaves LoadAcceptVisitsScreenAfterSync at its default of false.
        /// </summary>
        public void Init()
        {
        }

        private IList<ISyncTask> _SyncTasks;
        /// <summary>
        /// Gets / Sets the list of sync tasks that should be executed during synchronise phase
        /// </summary>
        public IList<ISyncTask> SyncTasks
        {
            get { return _SyncTasks; }
            set
            {
                // The comparison is by reference. Assigning the same list instance, or changing
                // its contents in place, raises no notification.
                var hasChanged = _SyncTasks != value;

                _SyncTasks = value;

                if (hasChanged)
                    RaisePropertyChanged(() => SyncTasks);
            }
        }


        public override void Start()
        {
            base.Start();
            // The sync starts as soon as the view model starts. The task is not awaited, so Start
            // returns straight away while the update check and sync proceed elsewhere.
            Task.Run(() => BeginSync());
        }

        private IYesNoModal _cancelSyncModal;
        private IBusyModal _downloadUpdateBusyModal;
        private IModal _syncFinishedModal;
        private SyncCodes? _syncFinishedCode;
        private MvxSubscriptionToken _updateAvailableMessageSubscription;

        private async Task BeginSync()
        {
            // A fresh source is created for every run. The same token is passed to the update
            // check, so an abort during that check also reaches it.
            _CancellationTokenSource = new CancellationTokenSource();
            var token = _CancellationTokenSource.Token;

            // The update check runs before IsBusy is set. If a mandatory update is found, the
            // method returns without clearing the token source, which keeps CanSync false while
            // the update installs.
            var newApp = await RequiresMandatoryUpdate(token);
            if (newApp != null)
            {
                // The modal and the download start run on the UI thread. ContinueWith without
                // options calls ShowHomeScreen once the download task ends, whether it completed,
                // faulted or was cancelled.
                InvokeOnMainThread(() =>
                {
                    // Stored in a field so SaveViewState can close it and record
                    // MandatoryUpdateAvailable if the view is torn down mid-download.
                    _downloadUpdateBusyModal = this.Context.ModalProvider.GetBusyModal("Downloading update..", () => { }, false);
                    _downloadUpdateBusyModal.Show();

                    //install the update.
                    Context.Application.DownloadAndInstallUpdate(newApp.PublicApplicationSetupUrl)
                        .ContinueWith(a => ShowHomeScreen())
                        ;
                });
                return;
            }

            // Set here so the abort command is enabled as soon as the run is queued. Synchronise
            // then resets it and sets it again.
            IsBusy = true;


            //start a background task
            Task.Run(() => Synchronise(token)).ContinueWith(task =>
            {
                // The three flags are normalised before use. A fault whose inner exception is an
                // OperationCanceledException counts as a cancellation. A run that ended normally
                // also counts as cancelled if the token was signalled meanwhile, such as a task
                // that returned true just after the user confirmed the abort.
                var isFaulted = task.IsFaulted;
                // In a continuation the antecedent has always finished, so IsCompleted is true for
                // faulted and cancelled runs as well; the logged Completed value is therefore
                // always true.
                var isCompleted = task.IsCompleted;
                var isCanceled = task.IsCanceled;
                if (isFaulted && task.Exception != null && task.Exception.InnerException is OperationCanceledException)
                {
                    isFaulted = false;
                    isCanceled = true;
                }
                // This reads the token source, so it must come before the disposal below nulls it.
                if (!isFaulted && !isCanceled && _CancellationTokenSource.IsCancellationRequested)
                {
                    isCanceled = true;
                }

                Context.EventLog.Log(EventSeverity.InformationOnly, "Sync task finished. Faulted: {Faulted}, Completed: {Completed}, Cancelled: {Cancelled}", isFaulted, isCompleted, isCanceled);

                //wipe out token
                try
                {
                    // Nulling the source makes CanSync true again. The command's change event is
                    // raised on the main thread because this continuation runs on a background
                    // thread.
                    _CancellationTokenSource.Dispose();
                    _CancellationTokenSource = null;
                    InvokeOnMainThread(() => this._SyncCommand.RaiseCanExecuteChanged());
                    Context.EventLog.Log(EventSeverity.InformationOnly, "Sync Task Cancellation token source disposed.");
                }
                catch (Exception ex)
                {
                    Context.EventLog.LogException(ex, "Could not dispose of cancellation token.");
                }

                //check the thread was aborted, if so, it's handled by the cancel.
                if (isCanceled)
                    return;

                // Cancelled runs returned just above with no outcome screen, because each caller
                // of AbortSync in this class then navigates or logs out itself. A genuine fault is
                // logged and reported to the user as Failed.
                if (isFaulted)
                {
                    Context.EventLog.LogException(task.Exception, "Sync task faulted.");
                    LoadNextScreen(SyncCodes.Failed);
                    return;
                }

                // Reading Result is reached only after the fault and cancel cases have returned.
                // It holds Successful or the code of the first task that failed.
                LoadNextScreen(task.Result.SyncCodes);
            }).ConfigureAwait(false);
        }

        public void DoAbortSync()
        {
            //create the cancel sync modal
            Context.EventLog.Log(EventSeverity.Debug, "Displaying Abort Sync Prompt");
            // Confirming cancels the token and goes home at once, without waiting for the
            // background run to stop. The null second action means declining just closes the
            // prompt and the sync carries on.
            string messageText = GetLocalisedString("SyncCancelSyncPrompt");
            this._cancelSyncModal = this.Context.ModalProvider.GetYesNoModal(messageText, () =>
            {
                AbortSync();
                this.ShowHomeScreen();
            }, null);

            this._cancelSyncModal.Show();
        }

        private void EnsureCancelModalClosed()
        {
            // Called from Synchronise's finally block on a background thread, so the close is
            // marshalled to the UI thread. A prompt still open when the run ends is dismissed, and
            // the field is cleared.
            InvokeOnMainThread(() =>
                {
                    if (this._cancelSyncModal != null)
                    {
                        this._cancelSyncModal.Close();
                        this._cancelSyncModal = null;
                    }
                });
        }

        /// <summary>
        /// Can be called when no run exists: a null source only logs a warning. Cancellation is
        /// cooperative, so the run stops at its next ThrowIfCancellationRequested check or inside a
        /// task that honours the token. Exceptions from Cancel, such as on a source the
        /// continuation has just disposed, are logged and not rethrown.
        /// </summary>
        public void AbortSync()
        {
            IEventLog log = Context.EventLog;
            log.Log(EventSeverity.Debug, "Attempting Sync Abort");

            try
            {
                if (_CancellationTokenSource != null)
                {
                    log.Log(EventSeverity.Debug, "Signalling Cancellation");
                    _CancellationTokenSource.Cancel();
                }
                else
                {
                    log.Log(EventSeverity.Warning, "No cancellation token - the sync task may have finished before it could be aborted.");
                }
            }
            catch (Exception ex)
            {
                log.LogException(ex, "Error occurred on Abort Sync.");
            }
        }

        /// <summary>
        /// Return value of Synchronise. It carries the single code that LoadNextScreen maps to a
        /// message and a destination.
        /// </summary>
        public class SyncResult
        {
            public SyncResult()
            {
            }

            /// <summary>
            /// Gets / Sets the reason for the SyncResult
            /// </summary>
            public SyncCodes SyncCodes { get; set; }
        }

        /// <summary>
        /// Runs on a background thread via Task.Run. Each task is awaited in turn, and the result
        /// is Successful only when every task returns true. Cancellation leaves the method by
        /// exception, which the continuation in BeginSync interprets.
        /// </summary>
        private async Task<SyncResult> Synchronise(CancellationToken cancellationToken)
        {
            try
            {
                //tell anyone who is watching to reset progress.
                ResetProgress();

                IsBusy = true;
                var log = Context.EventLog;
                log.Log(EventSeverity.Debug, "Sync Background Task Started");
                // Captured at the start of the run, and this start time is what gets stored as the
                // user's LastSyncGcTime.
                this.SyncTime = DateTime.Now;

                //check to see if the sync should wind up
                cancellationToken.ThrowIfCancellationRequested();

                //execute each sync task in turn.
                foreach (var task in SyncTasks)
                {
                    // Checked before every task, so a cancellation between tasks stops the run
                    // before the next task begins.
                    cancellationToken.ThrowIfCancellationRequested();
                    // Exposes the running task so the view can show progress; it is cleared in the
                    // finally block.
                    this.CurrentTask = task;
                    // A false result returns that task's own code at once. Later tasks are skipped
                    // and the user's last sync time is left unchanged.
                    bool ok = await task.Execute(cancellationToken);
                    if (!ok)
                        return new SyncResult () { SyncCodes = task.SyncCodes };
                }

                //ok, the sync went well, so update the user and save it to the db.
                var user = Context.Application.CurrentUser;
                // Reached only when every task succeeded, so a partial sync never updates the
                // stored sync time.
                user.LastSyncGcTime = this.SyncTime;
                _UserData.Update(user);

                log.Log(EventSeverity.Debug, "Sync Tasks Completed Successfully");
                return new SyncResult () { SyncCodes = SyncCodes.Successful };
            }
            finally
            {
                // The finally block runs on success, early return, fault and cancellation alike.
                // Busy state, the current task and any open cancel prompt are therefore cleared
                // before the continuation runs.
                this.CurrentTask = null;
                IsBusy = false;
                EnsureCancelModalClosed();
            }
        }

        private void ResetProgress()
        {
            // Clears every task's status so progress shown from an earlier run does not carry
            // over.
            IsBusy = false;
            CurrentTask = null;
            foreach (var task in this.SyncTasks)
            {
                task.ResetStatus();
            }
        }

        private bool CanSync()
        {
            // A sync may start only when no token source exists, meaning no run is pending or
            // active.
            return _CancellationTokenSource == null;
        }

        private bool CanAbortSync()
        {
            // Abort is offered only while IsBusy is true, which Synchronise clears in its finally
            // block.
            return this.IsBusy;
        }

        public ICommand SyncCommand
        {
            get { return _SyncCommand; }
        }

        public ICommand AbortSyncCommand
        {
            get { return _AbortSyncCommand; }
        }

        /// <summary>
        /// Gets / Sets whether a bulk download sync is currently being performed
        /// <para/>This is used to prevent multiple syncs from being run at the same time
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                // Notifications fire only on a real change. The command refresh is marshalled to
                // the UI thread because this setter is called from the background sync.
                bool hasChanged = _IsBusy != value;
                _IsBusy = value;
                if (hasChanged)
                {
                    RaisePropertyChanged(() => IsBusy);

                    InvokeOnMainThread(() =>
                        {
                            this._SyncCommand.RaiseCanExecuteChanged();
                            this._AbortSyncCommand.RaiseCanExecuteChanged();
                        });
                }
            }
        }

        /// <summary>
        /// Gets / Sets the Sync Time
        /// </summary>
        public DateTime SyncTime
        {
            get
            {
                return _SyncTime;
            }
            set
            {
                // Raises a notification only when the value differs, so setting the same time
                // twice notifies once.
                bool hasChanged = _SyncTime != value;
                _SyncTime = value;
                if (hasChanged)
                {
                    RaisePropertyChanged(() => SyncTime);
                }
            }
        }

        /// <summary>
        /// Gets / Sets whether to load the accept visits screen after a sync is performed
        /// </summary>
        public bool LoadAcceptVisitsScreenAfterSync { get; set; }

        /// <summary>
        /// Loads the next view after the sync is run based on the sync code returned
        /// </summary>
        /// <param name="syncCode"></param>
        public void LoadNextScreen(SyncCodes syncCode)
        {
            // Called from the background continuation and from state restore, so all modal work is
            // marshalled to the UI thread. The code is stored in _syncFinishedCode so
            // SaveViewState can persist it.
            Context.EventLog.Log(EventSeverity.InformationOnly, "Load Next Screen, SyncCode: {SyncCode}", syncCode);
            InvokeOnMainThread(() => {
                // Any code the switch does not list leaves the message empty. That skips the modal
                // and navigates straight away.
                var message = "";
                this._syncFinishedCode = syncCode;
                switch (syncCode)
                {
                    case SyncCodes.Cancelled:
                        message = GetLocalisedString("SyncCancelled");
                        break;
                    case SyncCodes.NoConnection:
                        message = GetLocalisedString("ErrorNoConnection");
                        break;
                    case SyncCodes.Successful:
                        message = GetLocalisedString("SyncSuccessful");
                        break;
                    case SyncCodes.CompatibilityCheckError:
                        message = GetLocalisedString("CompatibilityCheckError");
                        break;
                    case SyncCodes.ServerVersionLessThanMinVersionRequired:
                        message = GetLocalisedString("ServerVersionLessThanMinVersionRequired");
                        break;
                    case SyncCodes.ClientVersionLessThanMinVersionRequired:
                        message = GetLocalisedString("ClientVersionLessThanMinVersionRequired");
                        break;
                    case SyncCodes.Unauthorised:
                        message = GetLocalisedString("LoginPasswordChangedMessage");
                        break;
                    case SyncCodes.Failed:
                        message = GetLocalisedString("ErrorFailedWebserviceCall");
                        break;
                    case SyncCodes.SupportWorkCompleted:
                        message = GetLocalisedString("SupportWorkComplete");
                        break;
                    case SyncCodes.MandatoryUpdateAvailable:
                        message = GetLocalisedString("MandatoryUpdateAvailable");
                        break;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    Context.EventLog.Log(EventSeverity.InformationOnly, "Load Next Screen About to Display Modal for SyncCode: {SyncCode}", syncCode);
                    if (syncCode == SyncCodes.Failed)
                    {
                        // Failed gets an error modal, and both of its callbacks navigate in the
                        // same way.
                        _syncFinishedModal = this.Context.ModalProvider.GetOnErrorModal(message, string.Empty, string.Empty, () =>
                        {
                            NavigateNextView(syncCode);
                        }, () => 
                        { 
                            NavigateNextView(syncCode); 
                        });
                    }
                    else
                    {
                        _syncFinishedModal = this.Context.ModalProvider.GetAlertModal(message, () =>
                        { 
                            // On dismissal, ClientVersionLessThanMinVersionRequired triggers no
                            // navigation and leaves the user on this screen. Unauthorised goes to
                            // the login screen, and every other code follows NavigateNextView.
                            switch (syncCode)
                            {
                                case SyncCodes.ClientVersionLessThanMinVersionRequired:
                                    break;
                                case SyncCodes.Unauthorised:
                                    LoadLoginScreenAsPasswordChanged();
                                    break;
                                default:
                                    NavigateNextView(syncCode);
                                    break;
                            }
                        });
                    }

                    // The modal is kept in the field even when it is not shown, so SaveViewState
                    // can still close it and record the code.
                    if (!_isNavigatedAway)
                    {
                        _syncFinishedModal.Show();    
                    }
                    
                }
                else
                {
                    NavigateNextView(syncCode);
                }
            });
        }

        private void NavigateNextView(SyncCodes syncCode)
        {
            // The accept visits screen is chosen only when the sync was Successful and the caller
            // asked for it through Init. Every other combination leads to the home screen.
            if (syncCode == SyncCodes.Successful && LoadAcceptVisitsScreenAfterSync)
            {
                Context.EventLog.Log(EventSeverity.InformationOnly, "Sync code: {SyncCode}, Returning to ViewModel: {ViewModelName}. IsNavigatedAway={IsNavigatedAway}", syncCode, "AcceptVisitsCampaignViewModel", this._isNavigatedAway);
                NavigateTo<AcceptVisitsCampaignViewModel>(null, true);
            }
            else if (syncCode == SyncCodes.MandatoryUpdateAvailable)
            {
                Context.EventLog.Log(EventSeverity.InformationOnly, "Sync code: {SyncCode}, Returning to ViewModel: {ViewModelName}. IsNavigatedAway={IsNavigatedAway}", syncCode, "HomeViewModel", this._isNavigatedAway);
                NavigateTo<HomeViewModel>(null, true);
            }
            else
            {
                Context.EventLog.Log(EventSeverity.InformationOnly, "Sync code: {SyncCode}, Returning to ViewModel: {ViewModelName}. IsNavigatedAway={IsNavigatedAway}", syncCode, "HomeViewModel", this._isNavigatedAway);
                NavigateTo<HomeViewModel>(null, true);
            }
        }

        /// <summary>
        /// Navigates to the next ViewModel and Closes this ViewModel
        /// </summary>
        private void NavigateTo<TViewModel>(object options = null, bool andCloseThis = true) where TViewModel : BaseViewModel
        {
            // Runs on the UI thread. When navigation is skipped because _isNavigatedAway is set,
            // andCloseThis still closes this screen.
            InvokeOnMainThread(() =>
            {
                if (!_isNavigatedAway)
                {
                    //load the next screen...
                    ShowViewModel<TViewModel>(options);
                }
                else
                {
                    this.Context.EventLog.Log(EventSeverity.Debug, "Sync, Skipped Navigating to {ViewModel} as have detected the sync screen is not active so user may have navigated away?", typeof(TViewModel).Name);
                }

                if (andCloseThis)
                {
                    //close this screen.
                    Context.EventLog.Log(EventSeverity.Debug, "Closing Sync Screen");
                    this.Close(this);
                }
            });
        }

        /// <summary>
        /// Sets up and shows the login screen and displays a loginchanged message
        /// </summary>
        private void LoadLoginScreenAsPasswordChanged()
        {
            this.Context.EventLog.Log(EventSeverity.InformationOnly, "Sync, Credentials Have Changed On Server. Navigating to Login Screen.");

            // The login screen receives the localised password-changed message and the flag
            // marking that the server credentials changed.
            var loginViewModelNavigationOptions = new LoginViewModelNavigationOptions();
            loginViewModelNavigationOptions.ShowMessage = true;
            loginViewModelNavigationOptions.MessageText = this.GetLocalisedString("LoginPasswordChangedMessage");
            loginViewModelNavigationOptions.LoginCredentialsHaveChangedOnServer = true;
            this.NavigateTo<LoginViewModel>(loginViewModelNavigationOptions, true);
        }

        private async Task<ApplicationDetail> RequiresMandatoryUpdate(CancellationToken token)
        {
            //check for update
            Context.EventLog.Log(EventSeverity.InformationOnly, "Sync, Checking For Update.");
            // Only Item2 of the result is used. A null detail, or one that is not a mandatory
            // install, lets the sync proceed.
            var updateResult = await _UpdateChecker.TryCheckForUpdate(Context.Application, true, false, token);
            var latest = updateResult.Item2;
            if (latest != null && latest.MandatoryInstall)
            {
                //yep, mandatory update - drop out.
                Context.EventLog.Log(EventSeverity.InformationOnly, "Mandatory update detected.");
                return latest;
            }

            return null;
        }

        ISyncTask _CurrentTask;
        public ISyncTask CurrentTask
        {
            get { return _CurrentTask; }
            set
            {
                // The comparison is by reference, so assigning the same task again raises no
                // notification.
                var hasChanged = _CurrentTask != value;

                _CurrentTask = value;

                if (hasChanged)
                    RaisePropertyChanged(() => CurrentTask);
            }
        }

        protected override void Logout(bool andDisplayLoginScreen)
        {
            // The running sync is cancelled before the base logout runs.
            AbortSync();
            base.Logout(andDisplayLoginScreen);
        }

        protected override void ShowHomeScreen()
        {
            // Cancels any run, shows the home screen, then closes this view model. This is also
            // where the update-install continuation and the abort confirmation both end up.
            AbortSync();
            base.ShowHomeScreen();
            Close(this);
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            // A null bundle skips the restore step.
            if (parameters != null)
            {
                RestoreViewState(parameters);
            }
        }

        private void RestoreViewState(IMvxBundle parameters)
        {
            // The key is written by SaveViewState with the enum name, which Enum.Parse turns back
            // into a code. Replaying LoadNextScreen reshows the outcome, so a saved Failed shows
            // the error modal again and a saved MandatoryUpdateAvailable leads to the home screen
            // after its alert.
            if (parameters.Data.ContainsKey("SyncCode"))
            {
                var syncCodeAsString = parameters.Data["SyncCode"];
                var syncCode = (SyncCodes) Enum.Parse(typeof (SyncCodes), syncCodeAsString);

                LoadNextScreen(syncCode);
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            SaveViewState(bundle);
        }

        private void SaveViewState(IMvxBundle bundle)
        {
            // An open download modal means the update was still installing, so
            // MandatoryUpdateAvailable is recorded and the modal is closed.
            if (this._downloadUpdateBusyModal != null)
            {
                bundle.Data.Add("SyncCode", SyncCodes.MandatoryUpdateAvailable.ToString());
                this._downloadUpdateBusyModal.Close();
                this._downloadUpdateBusyModal = null;
            }

            // The outcome modal is closed here; its code is written below so restore can rebuild
            // the modal.
            if (this._syncFinishedModal != null)
            {
                this._syncFinishedModal.Close();
                this._syncFinishedModal = null;
            }

            if (this._syncFinishedCode.HasValue)
            {
                bundle.Data.Add("SyncCode", this._syncFinishedCode.Value.ToString());
            }
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Uses the same restore path as InitFromBundle, so a reloaded screen replays the saved
            // outcome.
            base.ReloadFromBundle(state);

            if (state != null)
            {
                RestoreViewState(state);
            }
        }
    }
}
