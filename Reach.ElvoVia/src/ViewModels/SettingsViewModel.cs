/*
 * Edits app-wide and per-user settings. Load fills the server list, the application settings and,
 * for a logged-in user, the user settings; SaveChanges writes them back and closes the screen once
 * a confirmation alert is dismissed. Choosing another server or pressing reset asks for
 * confirmation, then starts an application reset whose progress arrives as messenger messages
 * driving a busy modal. A lock flag starts set, and the unlock command clears it when the
 * unlock-code sub view model returns true.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.ViewModels.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Reach.ElvoVia.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private IServerData _serverData;
        private IApplicationSettingsData _applicationSettingsData;
        private IApplicationResetService _appResetService;
        private IUserSettingsData _userSettingsData;
        private IApplication _application;
        private IUserData _userData;

        /// <summary>
        /// The MvvmCross messenger keeps a subscription only while its token is referenced, so this
        /// field keeps DoReset's progress handler alive.
        /// </summary>
        private MvxSubscriptionToken _token;

        private bool _showUserSettings;
        /// <summary>
        /// The inactive-campaigns flag as loaded, which SaveChanges compares against to detect it
        /// being switched on.
        /// </summary>
        private bool _originalDisplayInactiveCampaignsSetting;

        public SettingsViewModel(ViewModelContext context, IServerData serverData, IApplicationSettingsData appSettingsData, IUserSettingsData userSettingsData, IApplication application, IApplicationResetService appResetService, IUserData userData) : base(context)
        {
            _serverData = serverData;
            _applicationSettingsData = appSettingsData;
            _appResetService = appResetService;
            _userSettingsData = userSettingsData;
            _application = application;
            _userData = userData;


            Load();
        }

        public bool ShowUserSettings
        {
            get
            {
                return _showUserSettings;
            }
            set
            {
                _showUserSettings = value;
                this.RaisePropertyChanged(() => ShowUserSettings);
            }
        }
        

        private List<Server> _servers;
        public List<Server> Servers
        {
            get
            {
                return _servers;
            }
            set
            {
                // Compared by reference, so reassigning the same list after mutating it raises no
                // change.
                var changed = !Object.ReferenceEquals(_servers, value);
                _servers = value;
                if (changed)
                {
                    this.RaisePropertyChanged(() => Servers);
                }
            }
        }

        private Server _selectedServer;
        public Server SelectedServer
        {
            get
            {
                return _selectedServer;
            }
            set
            {
                
                // The field is not assigned here; the value is applied only in the Yes callback,
                // after the reset starts. On No, the unchanged property is re-announced so a bound
                // picker shows the old server again.
                if (!Object.ReferenceEquals(_selectedServer, value))
                {
                    this.Context.ModalProvider.GetYesNoModal(GetLocalisedString(ResetApplicationPromptResourceKey), 
                        () =>
                    {
                        this.DoReset(true, value);
                        _selectedServer = value;
                        this.RaisePropertyChanged(() => SelectedServer);
                    },
                    () =>
                    {
                        this.RaisePropertyChanged(() => SelectedServer);
                    }).Show();
                   
                }
            }
        }


        private bool _isLocked;
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                var changed = !(_isLocked == value);
                _isLocked = value;
                if (changed)
                {
                    this.RaisePropertyChanged(() => IsLocked);
                    this.RaisePropertyChanged(() => IsLockButtonVisible);
                    this.RaisePropertyChanged(() => CanChangeServer);
                }
            }
        }
        public bool IsLockButtonVisible
        {
            get
            {
                // Visible only while both flags hold; for example, IsVisible true with IsLocked
                // false hides it.
                return this.IsVisible && this.IsLocked;
            }
        }

        public bool CanChangeServer
        {
            get
            {
                return !this.IsLocked;
            }
        }

        private bool _isVisible;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                var changed = !(_isVisible == value);
                _isVisible = value;
                if (changed)
                {
                    this.RaisePropertyChanged(() => IsVisible);
                    this.RaisePropertyChanged(() => IsLockButtonVisible);
                }
            }
        }


        private ApplicationSettings _applicationSettings;
        public ApplicationSettings ApplicationSettings
        {
            get
            {
                return _applicationSettings;
            }
            set
            {
                var changed = !Object.ReferenceEquals(_applicationSettings, value);
                _applicationSettings = value;
                if (changed)
                {
                    this.RaisePropertyChanged(() => ApplicationSettings);
                }
            }
        }

        private UserSettings _userSettings;
        public UserSettings UserSettings
        {
            get
            {
                return _userSettings;
            }
            set
            {
                var changed = !Object.ReferenceEquals(_userSettings, value);
                _userSettings = value;
                if (changed)
                {
                    this.RaisePropertyChanged(() => UserSettings);
                }
            }
        }

        /// <summary>
        /// Each read creates a new command with no CanExecute condition, so it is always enabled.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new MvxCommand(SaveChanges);
            }
        }

        public ICommand ResetApplicationCommand {
            get
            {
                return new MvxCommand(ResetApplication);
            }
        }
        private void DoReset(bool closeApp, Server newServer)
        {
           

            // The cancel command's CanExecute returns false, so the reset cannot be cancelled from
            // the modal.
            var modal = this.Context.ModalProvider.GetBusyModal("Resetting Application", null, true, "Please wait..");
            modal.CancelCommand = new MvxCommand(() => 
            { 
            }, () => 
                { 
                    return false; 
                }
            );

            modal.Show();

           

            // Subscribed before the reset starts, on the main thread because the handler updates
            // the modal. Each call replaces the stored token.
            _token = Context.Messenger.SubscribeOnMainThread<ResetBusyChangedMessage>(message =>
            {
                switch(message.BusyStatus)
                {
                    // With closeApp set, the user must acknowledge an alert whose callback
                    // restarts the app; otherwise the login screen is shown.
                    case BusyStatus.CompletedSuccessfully:

                        modal.ProgressBarText = message.StatusMessage;
                        modal.SetProgress(message.PercentComplete);
                        modal.Close();
                        modal.Dispose();

                        if(closeApp)
                        {
                            this.Context.ModalProvider.GetAlertModal("The application must now terminate. The changes will take affect the next time you open it.", () =>
                            {
                                _application.Restart();
                            }).Show();
                        }
                        else
                        {
                           ShowViewModel<LoginViewModel>();
                        }
                        break;
                    // A failed reset only closes the modal and informs the user; nothing is
                    // restarted.
                    case BusyStatus.CompletedUnsuccessfully:
                        modal.Close();
                        modal.Dispose();
                        this.Context.ModalProvider.GetAlertModal("There was a problem restrating the app. Please restart the app manually.", null).Show();
                        break;
                    // Progress updates leave the modal open and make its progress bar visible.
                    case BusyStatus.Busy:
                        modal.SetProgressBarVisible(true);
                        modal.ProgressBarText = message.StatusMessage;
                        modal.SetProgress(message.PercentComplete);
                        break;
                    default:
                        break;
                }
            });

            // Stays null when no server was chosen, as when ResetApplication calls this method.
            int? newServerId = null;
            if (newServer != null)
            {
                newServerId = newServer.Id;
            }
            // Not awaited, so completion is reported only through the messages handled above.
            this._appResetService.BeginResetApplicationAsync(newServerId);
        }
        public ICommand UnlockCommand
        {
            get
            {
                return new MvxCommand(Unlock);
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return new MvxCommand(Close);
            }
        }

        #region "private"
        private void Close()
        {
           this.Close(this);
        }

        private void SaveChanges()
        {
            // Needs SelectedServer to be set, which the Single lookup in Load ensures.
            ApplicationSettings.ServerId = this.SelectedServer.Id;
            _applicationSettingsData.Update(ApplicationSettings);
            ApplicationSettings.InvalidateCache();
            if (this.ShowUserSettings)
            {
                // Runs only when user settings were loaded for a logged-in user; otherwise
                // UserSettings is null and the block is skipped.
                _userSettingsData.Update(UserSettings);
                this._application.CurrentUserSettings = UserSettings;
                // Only an off-to-on switch rewinds the current user's LastSyncGcTime to a fixed
                // early date and saves the user. Switching the flag off, or leaving it on, changes
                // nothing here.
                if (UserSettings.IncludeInactiveCampaignsCallfiles && !_originalDisplayInactiveCampaignsSetting)
                {
                    _application.CurrentUser.LastSyncGcTime = new DateTime(1980, 1, 1);
                    _userData.Update(_application.CurrentUser);
                }
                
            }

            Context.ModalProvider.GetAlertModal(GetLocalisedString(SettingsSavedMessageResourceKey), () =>
            {
                this.Close(this);
            }).Show();
        }

        private void Unlock()
        {
            // The sub view model returns a bool: true clears the lock and false sets it again. The
            // setter re-announces IsLockButtonVisible and CanChangeServer only when the value
            // flips.
            ShowSubViewModel<UnlockCodeViewModel, bool>(null, r => {
                
                if (r)
                {
                    IsLocked = false;
                }
                else
                {
                    IsLocked = true;
                }
            });
        }

        private void ResetApplication()
        {
            // Declining has no callback and leaves everything as is. Accepting resets without
            // changing the server and then restarts the app.
            this.Context.ModalProvider.GetYesNoModal(GetLocalisedString(ResetApplicationPromptResourceKey), () =>
            {
                DoReset(true, null);
            }, null).Show();         
        }
        private void Load()
        {
            Servers = _serverData.GetServers();
            // Keeps only servers whose Id is at most 4, replacing the list just loaded. The setter
            // raises a change again because a new list is built.
            Servers = Servers.Where(s => s.Id <= 4).ToList();

            

            ApplicationSettings = _applicationSettingsData.GetApplicationSettings();
            ApplicationSettings.InvalidateCache();

            var user = _application.CurrentUser;
            if(user != null && user.IsLoggedIn)
            {
                UserSettings = _userSettingsData.GetUserSettings(user.Id);
            }
            else
            {
                UserSettings = null;
            }
            
            // Assigned to the field directly, skipping the setter's reset prompt. Single throws
            // InvalidOperationException if no remaining server, or more than one, has the saved
            // ServerId, for example a saved id above 4.
            _selectedServer = Servers.Single(s => s.Id == ApplicationSettings.ServerId);

            // The user settings are shown only for a logged-in user's settings. The original
            // inactive-campaigns flag is recorded then too, so SaveChanges can detect the
            // off-to-on change.
            if (UserSettings != null)
            {
                _originalDisplayInactiveCampaignsSetting = UserSettings.IncludeInactiveCampaignsCallfiles;
                ShowUserSettings = true;
            }
            else
            {
                ShowUserSettings = false;
            }

            // Set through the fields, so no notifications fire. The screen starts locked and
            // visible, which shows the lock button and makes CanChangeServer false.
            _isLocked = true;
            _isVisible = true;
        }

        private const string SettingsSavedMessageResourceKey = "SettingsSettingsSavedCorrectly";
        private const string ResetApplicationPromptResourceKey = "ResetApplicationPrompt";
        #endregion
    }
}
