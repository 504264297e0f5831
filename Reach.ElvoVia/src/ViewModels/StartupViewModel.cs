/*
 * Startup screen that waits for the startup service, the splash screen and any app update before
 * moving on to login. Busy changes arrive as StartupBusyChangedMessage and are raised again as
 * IsBusy and StatusMessage. The IsBusy notification, the SplashScreenComplete setter and
 * dismissing the update prompt all call MoveForwardsIfPossible, which navigates to LoginViewModel
 * at most once. An update message either starts a mandatory install at once or shows a yes/no
 * prompt for an optional version. _SyncRoot guards the update handling and the busy-driven
 * navigation check.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Services;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Reach.ElvoVia.ViewModels
{
    public class StartupViewModel : BaseViewModel
    {
        private MvxSubscriptionToken _busyStatusMessageSubscription;

        private MvxSubscriptionToken _updateAvailableMessageSubscription;

        /// <summary>
        /// Holds the update from the previous message, so a repeat of the same optional version is
        /// not prompted again.
        /// </summary>
        private ApplicationDetail _lastOptionalPromptedUpdate;

        private ApplicationDetail _applicationUpdate;

        /// <summary>
        /// Prevents a concurrency issue where the install is a duplicate
        /// </summary>
        private bool _updateInProgress;

        /// <summary>
        /// True while the optional-update prompt is open, which holds navigation back.
        /// </summary>
        private bool _modalDisplayed;

        private const string ResourceKeyNewAppVersionAvailable = "NewAppVersionAvailable";

        private bool _splashScreenComplete;

        private Object _SyncRoot = new Object();

        public StartupViewModel(ViewModelContext context, IApplicationStartupService applicationStartupService) : base(context)
        {
            if (applicationStartupService == null)
            {
                throw new ArgumentNullException("applicationStartupService");
            }
            ApplicationStartupService = applicationStartupService;

            _updateAvailableMessageSubscription = Subscribe<UpdateAvailableMessage>(OnStartingUpdateAvailable);
            _busyStatusMessageSubscription = Subscribe<StartupBusyChangedMessage>((StartupBusyChangedMessage message) =>
            {
                OnStartingUpBusyChanged();
            });

            // Assigning through the setter also runs a first MoveForwardsIfPossible check, which
            // returns early because the splash is not complete.
            SplashScreenComplete = false;

            // Listens to this object's own IsBusy notification, raised by OnStartingUpBusyChanged,
            // and retries navigation under the lock.
            PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "IsBusy")
                {
                    lock (_SyncRoot)
                    {
                        MoveForwardsIfPossible();
                    }
                }
            };
        }

        private void OnStartingUpdateAvailable(UpdateAvailableMessage message)
        {
            lock (_SyncRoot)
            {
                // The previous message's update is kept before being overwritten. Two messages in
                // a row for the same optional version therefore prompt only once.
                _lastOptionalPromptedUpdate = _applicationUpdate;
                _applicationUpdate = message.ApplicationVersion;

                if (_applicationUpdate.MandatoryInstall == false)
                {
                    if ((_lastOptionalPromptedUpdate == null ||
                         _lastOptionalPromptedUpdate.ApplicationVersion != _applicationUpdate.ApplicationVersion) &&
                        message.ShowPromptForOptionalUpdate)
                    {
                        // The modal is built and shown on the main thread, and this lambda runs
                        // after the lock is released.
                        InvokeOnMainThread(() =>
                        {
                            var modalMessage = GetLocalisedString(ResourceKeyNewAppVersionAvailable);
                            var yesNoModal = Context.ModalProvider.GetYesNoModal(modalMessage,
                                () =>
                                {
                                    // Yes sets _updateInProgress and starts the
                                    // download-and-install task. That flag, together with
                                    // _modalDisplayed left true, keeps navigation held back.
                                    var package = _applicationUpdate.PublicApplicationSetupUrl;
                                    _updateInProgress = true;
                                    var downloadTask = Context.Application.DownloadAndInstallUpdate(package);
                                    Task.Run(() => downloadTask);
                                },
                                () =>
                                {
                                    // No clears the modal flag and retries navigation, so startup
                                    // continues without the update.
                                    _modalDisplayed = false;
                                    MoveForwardsIfPossible();
                                },
                                "",
                                "");
                            // The flag is set before Show, so a navigation check that runs while
                            // the prompt is up already sees it.
                            _modalDisplayed = true;
                            yesNoModal.Show();
                        });
                    }
                }
                else if (_updateInProgress == false)
                {
                    {
                        // A mandatory update installs without asking. Later mandatory messages are
                        // ignored while _updateInProgress is true.
                        _updateInProgress = true;
                        var package = _applicationUpdate.PublicApplicationSetupUrl;
                        var downloadTask = Context.Application.DownloadAndInstallUpdate(package);
                        Task.Run(() => downloadTask);
                    }
                }
            }
        }

        public bool SplashScreenComplete
        {
            get { return _splashScreenComplete; }
            set
            {
                _splashScreenComplete = value;
                // Every assignment retries navigation. Setting it to true is what lets navigation
                // go ahead once the service is idle.
                MoveForwardsIfPossible();
            }
        }

        private void MoveForwardsIfPossible()
        {
            // All four gates must be clear before navigating: the service is not busy, the splash
            // is done, no update is installing, and no prompt is open.
            if (IsBusy || SplashScreenComplete == false)
            {
                return;
            }

            if (_updateInProgress || _modalDisplayed)
            {
                return;
            }

            // HasNavigatedOnwards makes navigation happen only once, even though several events
            // call this method.
            if (HasNavigatedOnwards == false)
            {
                HasNavigatedOnwards = true;
                // An update found later (by a sync) is the sync's to install, not this left-behind screen's.
                Unsubscribe<UpdateAvailableMessage>(_updateAvailableMessageSubscription);
                // The login screen is asked not to sign in automatically, even when remember-me is
                // set.
                this.ShowViewModel<LoginViewModel>(new LoginViewModelNavigationOptions() {AutoLoginIfRememberMe = false});
            }
        }

        public bool HasNavigatedOnwards { get; set; }

        public IApplicationStartupService ApplicationStartupService
        {
            get;
            protected set;
        }

        public bool IsBusy
        {
            get
            {
                // Computed on each read from the service status. Bindings see a change only when
                // OnStartingUpBusyChanged raises it.
                return ApplicationStartupService.Status == BusyStatus.Busy;
            }
        }

        public string StatusMessage
        {
            get
            {
                return ApplicationStartupService.StatusMessage;
            }
        }

        protected virtual void OnStartingUpBusyChanged()
        {
            RaisePropertyChanged(() => IsBusy);
            RaisePropertyChanged(() => StatusMessage);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
        }


        /// <summary>
        /// Does not call the base method, so this screen ignores any navigation parameters.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
        }
    }
}
