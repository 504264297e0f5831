/*
 * Home screen shown after login. On Start it checks the current user, and if that passes it may
 * prompt for a sync on the day's first login or after visits were completed. Its commands open the
 * sync, work allocation and accept-visits screens, or log out. Accept-visits clears the shared
 * campaign visit data and goes through SyncViewModel, with an option telling it to continue to
 * accepting visits afterwards. Each prompt flag it acts on is reset and saved through IUserData
 * before the prompt appears.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Contracts.Repos;
using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.ViewModels
{
    [ClearTop] 
    public class HomeViewModel : BaseViewModel
    {
        private IUserData _UserData;

        private ICommand _SyncCommand;

        private ICommand _LogoutCommand;

        private ICommand _WorkAllocationCommand;

        private ICommand _AcceptVisitsCommand;

        private ICampaignUserActionsData _CampaignUserActionData;

        private ICampaignVisitsViewModelData _CampaignVisitsViewModelData;

        public HomeViewModel(ViewModelContext context, IUserData userData, ICampaignUserActionsData campaignUserActionData,
            ICampaignVisitsViewModelData campaignVisitsViewModelData) : base(context)
        {
            _UserData = userData;
            // Hides this screen's own menu entry, which also makes HomeMenuCommand report that it
            // cannot run.
            DisplayHomeMenu = false;

            // The bool parameter decides whether Logout also opens the login screen and closes
            // this one.
            _LogoutCommand = new MvxCommand<bool>(andDisplayLogin => Logout(andDisplayLogin), a => true);
            _SyncCommand = new MvxCommand(() => ShowSyncScreen(), () => true);
            _WorkAllocationCommand = new MvxCommand(() => ShowWorkAllocationScreen(), () => true);
            _AcceptVisitsCommand = new MvxCommand(() => ShowAcceptVisitsScreen(), () => true);

            _CampaignUserActionData = campaignUserActionData;
            _CampaignVisitsViewModelData = campaignVisitsViewModelData;

            // Replaces the base constructor's title, which has already been set from the same
            // 'Title' key.
            SetTitle();
        }

        private void SetTitle()
        {
            var title = GetLocalisedString("Title");
            var app = Context.Application;

            if (app.CurrentUser != null)
            {
                // A localised title T and a first name N give "T N". With no current user, the
                // title is T alone.
                title = title + " " + app.CurrentUser.NameFirst;
            }

            Title = title;
        }

        public ICommand SyncCommand
        {
            get { return _SyncCommand; }
        }

        public ICommand LogoutCommand
        {
            get { return _LogoutCommand; }
        }

        public ICommand WorkAllocationCommand
        {
            get { return _WorkAllocationCommand; }
        }

        public ICommand AcceptVisitsCommand
        {
            get { return _AcceptVisitsCommand; }
        }

        public bool EnsureUserIsLoggedIn()
        {
            var app = Context.Application;
            var user = app.CurrentUser;
            var eventLog = Context.EventLog;

            // Both failure branches close this screen and return false, so Start skips the sync
            // checks.
            if (user == null)
            {
                eventLog.Log(EventSeverity.InformationOnly, string.Format("Loggedin user details is blank! Show unexpected error UI"));
                app.DisplayGeneralErrorPrompt(true, "Logged in user details blank", "Raised manually from Application.EnsureUserIsLoggedIn");
                Close(this);
                return false;
            }

            if (user.IsLoggedIn == false)
            {
                eventLog.Log(EventSeverity.InformationOnly, string.Format("User '{0}' is not logged in, return to logging in screen", user.Email));

                var notLoggedInMessage = GetLocalisedString("FailedLoginIncorrectDetails");
                // The login screen reopens showing this screen's 'FailedLoginIncorrectDetails'
                // text.
                ShowViewModel<LoginViewModel>(new LoginViewModelNavigationOptions() { ShowMessage = true, MessageText = notLoggedInMessage });
                Close(this);
                return false;
            }

            // Reached only when a user is present and logged in.
            app.LogDisplayAndUserDetailsInInsights();
            return true;
        }

        public void AutomaticSyncRequired()
        {
            // CurrentUser is read without a null check. Start calls this method only after
            // EnsureUserIsLoggedIn has returned true.
            var app = Context.Application;

            // Check for first login of the day
            if (!app.CurrentUser.LastLoggedIn.Date.Equals(DateTime.Now.Date))
            {
                // LastLoggedIn is stamped and saved before the prompt, so this prompt appears once
                // per calendar day whatever the answer. The return means a pending
                // completed-visits prompt waits for a later Start.
                app.CurrentUser.LastLoggedIn = DateTime.Now;
                _UserData.Update(app.CurrentUser);

                var firstLoginMessage = GetLocalisedString("HomeFirstLoginSyncRequired");
                DisplaySyncPrompt(firstLoginMessage);
                return;
            }

            if (app.CurrentUser.DisplayCompletedVisitsPrompt)
            {
                // The flag is cleared and saved first, so the completed-visits prompt shows only
                // once per time it is set.
                app.CurrentUser.DisplayCompletedVisitsPrompt = false;
                _UserData.Update(app.CurrentUser);

                var completedVisitsMessage = GetLocalisedString("HomeCompletedVisitSyncRequired");
                DisplaySyncPrompt(completedVisitsMessage);
                return;
            }
        }

        private void DisplaySyncPrompt(string message)
        {
            var okMessage = GetSharedLocalisedString("Ok");
            var cancelMessage = GetSharedLocalisedString("Cancel");
            // Ok opens the sync screen. The cancel action is null, so cancelling leaves the user
            // on Home.
            var modal = Context.ModalProvider.GetYesNoModal(message,
                ShowSyncScreen,
                null,
                okMessage,
                cancelMessage);

            modal.Show();
        }

        void ShowSyncScreen()
        {
            // Sync and work allocation close Home after navigating, but the accept-visits path
            // leaves Home open.
            ShowViewModel<SyncViewModel>();
            Close(this);
        }

        void ShowWorkAllocationScreen()
        {
            ShowViewModel<WorkAllocationViewModel>();
            Close(this);
        }

        void ShowAcceptVisitsScreen()
        {
            Context.EventLog.Log(EventSeverity.InformationOnly, "Accept new visits button selected");
            // Drops the cached campaign view models and resets the user actions to an empty list
            // before the sync runs.
            _CampaignVisitsViewModelData.CampaignsWithUnassignedVisitsViewModels = null;
            _CampaignUserActionData.CampaignsWithUnassignedVisitsUserActions = new List<CampaignUserActions>();

            SyncViewModelNavigationOptions options = new SyncViewModelNavigationOptions()
            {
                GoToAcceptVisitsScreenAfterSync = true
            };
            ShowViewModel<SyncViewModel>(options);
        }

        public override void Start()
        {
            base.Start();
            // The sync checks run only for a logged-in user. On failure this screen has already
            // been closed.
            if (EnsureUserIsLoggedIn())
            {
                AutomaticSyncRequired();
            }
        }
    }
}
