/*
 * Shared base for the app's screens. It holds the ViewModelContext services, builds four menu
 * commands gated by the Display flags, looks up localised text keyed by the concrete class name,
 * and collects validation indicators. Its navigation helpers open the home, settings, about and
 * login screens. Logout marks the current user as logged out and saves that through UserData.
 * ShowSubViewModel works with BaseSubViewModel: it adds a new messageId to the navigation
 * parameters and subscribes a handler. That handler runs onResult once, for the message carrying
 * that id, and then removes its own subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Localization;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;

using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.ViewModels.Validation;

namespace Reach.ElvoVia.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        private ViewModelContext _Context;

        private ICommand _AboutMenuCommand;

        private ICommand _HomeMenuCommand;

        private ICommand _SettingsMenuCommand;

        private ICommand _LogoutMenuCommand;

        /// <summary>
        /// SetValidationIndicator fills this collection, and ValidateModel empties it at the start
        /// of each run.
        /// </summary>
        private ValidationCollection _ValidationCollection;

        /// <summary>
        /// Tokens of ShowSubViewModel subscriptions still waiting for a result; each token is
        /// removed when its result arrives.
        /// </summary>
        private List<MvxSubscriptionToken> _Tokens;

        private bool _DisplayHomeMenu;

        private bool _DisplaySettingsMenu;

        private bool _DisplayLogoutMenu;

        private bool _DisplayAboutMenu;

        private string _Title;

        public BaseViewModel(ViewModelContext vmContext)
       {
            // Screen text binds under the concrete class name, so each derived screen gets its own
            // keys, while SharedTextSource serves common text.
            TextSource = new MvxLanguageBinder("ElvoVia", GetType().Name);
            SharedTextSource = new MvxLanguageBinder("ElvoVia", "Shared");

            _Context = vmContext;
            // Each command's CanExecute reads its Display flag at call time, so clearing a flag
            // also makes that command report it cannot run.
            _AboutMenuCommand = new MvxCommand(ShowAboutScreen, () => { return DisplayAboutMenu; });
            _HomeMenuCommand = new MvxCommand(ShowHomeScreen, () => { return DisplayHomeMenu; });
            _SettingsMenuCommand = new MvxCommand(ShowSettingsScreen, () => { return DisplaySettingsMenu; });
            _LogoutMenuCommand = new MvxCommand(() => Logout(true), () => { return DisplayLogoutMenu; });
            _ValidationCollection = new ValidationCollection();

            _Tokens = new List<MvxSubscriptionToken>();

            DisplayHomeMenu = true;
            DisplayAboutMenu = true;
            DisplayLogoutMenu = true;
            DisplaySettingsMenu = true;

            // This must follow the _Context assignment, because GetLocalisedString reads
            // Context.TextProvider. The key 'Title' is looked up for the concrete class.
            Title = GetLocalisedString("Title");

            Serilog.Log.Information("Constructing View Model: {Name}!", GetType().Name);
       }

        protected void ReportError(string text)
        {
            // Resolves IErrorReporter from the Mvx container on every call instead of going
            // through Context.
            Cirrious.CrossCore.Mvx.Resolve<IErrorReporter>().ReportError(text);
        }

        protected MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> action) where TMessage : MvxMessage
        {
            // The messenger holds the handler by weak reference, so the subscription does not keep
            // this view model alive.
            return _Context.Messenger.Subscribe<TMessage>(action, Cirrious.MvvmCross.Plugins.Messenger.MvxReference.Weak);
        }

        protected void Unsubscribe<TMessage>(MvxSubscriptionToken id) where TMessage : MvxMessage
        {
            _Context.Messenger.Unsubscribe<TMessage>(id);
        }

        public ViewModelContext Context
        {
            get { return _Context; }
        }

        public virtual string Title
        {
            get { return _Title; }
            set
            {
                // The field is written either way, but change notification is raised only when the
                // value actually differs.
                var changed = _Title != value;
                _Title = value;
                if (changed)
                {
                    RaisePropertyChanged(() => Title);
                }
            }
        }

        /// <summary>
        /// Each Display flag follows the same notify-on-change pattern and acts as the CanExecute
        /// of its matching menu command.
        /// </summary>
        public bool DisplayHomeMenu
        {
            get { return _DisplayHomeMenu; }
            set
            {
                var changed = !(_DisplayHomeMenu == value);
                _DisplayHomeMenu = value;
                if (changed)
                {
                    RaisePropertyChanged(() => DisplayHomeMenu);
                }
            }
        }

        public bool DisplaySettingsMenu
        {
            get { return _DisplaySettingsMenu; }
            set
            {
                var changed = !(_DisplaySettingsMenu == value);
                _DisplaySettingsMenu = value;
                if (changed)
                {
                    RaisePropertyChanged(() => DisplaySettingsMenu);
                }
            }
        }

        public bool DisplayLogoutMenu
        {
            get { return _DisplayLogoutMenu; }
            set
            {
                var changed = !(_DisplayLogoutMenu == value);
                _DisplayLogoutMenu = value;
                if (changed)
                {
                    RaisePropertyChanged(() => DisplayLogoutMenu);
                }
            }
        }

        public bool DisplayAboutMenu
        {
            get { return _DisplayAboutMenu; }
            set
            {
                var changed = !(_DisplayAboutMenu == value);
                _DisplayAboutMenu = value;
                if (changed)
                {
                    RaisePropertyChanged(() => DisplayAboutMenu);
                }
            }
        }

        public ICommand AboutMenuCommand
        {
            get { return _AboutMenuCommand; }
        }

        public ICommand SettingsMenuCommand
        {
            get { return _SettingsMenuCommand; }
        }

        public ICommand HomeMenuCommand
        {
            get { return _HomeMenuCommand; }
        }

        public ICommand LogoutMenuCommand
        {
            get { return _LogoutMenuCommand; }
        }

        protected virtual void Logout(bool andDisplayLoginScreen)
        {
            // CurrentUser must be set, because its Email is read before anything changes. The flag
            // and the user settings are cleared in memory and then saved.
            Context.EventLog.Log(EventSeverity.InformationOnly, string.Format("User '{0}' logging out", Context.Application.CurrentUser.Email));
            Context.Application.CurrentUser.IsLoggedIn = false;

            Context.Application.CurrentUserSettings = null;
            Context.UserData.Update(Context.Application.CurrentUser);
            if (andDisplayLoginScreen)
            {
                // The login screen opens before this one closes. Passing false only updates and
                // saves state, which is how HomeViewModel's LogoutCommand can be used.
                ShowViewModel<LoginViewModel>();
                Close(this);
            }
        }

        protected virtual void ShowHomeScreen()
        {
            ShowViewModel<HomeViewModel>();
        }

        protected virtual void ShowSettingsScreen()
        {
            ShowViewModel<SettingsViewModel>();
        }

        protected virtual void ShowAboutScreen()
        {
            ShowViewModel<AboutViewModel>();
        }

        public IMvxLanguageBinder TextSource { get; set; }

        public IMvxLanguageBinder SharedTextSource { get; set; }

        protected void EnsureLoggedIn()
        {
            // A null user and a user whose IsLoggedIn is false both trigger navigation to login.
            // Nothing is returned or thrown, so the caller carries on after the navigation
            // request.
            if (Context.Application.CurrentUser == null)
            {
                Context.EventLog.Log(EventSeverity.InformationOnly, string.Format("A screen required a logged in user, but current user is null. Redirecting to login screen."));
                ShowViewModel<LoginViewModel>();
            }

            var currentUser = Context.Application.CurrentUser;
            if (currentUser != null && currentUser.IsLoggedIn == false)
            {
                Context.EventLog.Log(EventSeverity.InformationOnly, string.Format("User '{0}' is not logged in, return to logging in screen", currentUser.Email));
                ShowViewModel<LoginViewModel>();
            }
        }

        protected string GetLocalisedString(string key)
        {
            // Keys are resolved under the concrete class name. A subclass reads its own entries,
            // not those of BaseViewModel.
            return Context.TextProvider.GetLocalisedString(key, GetType().Name);
        }

        protected string GetSharedLocalisedString(string key)
        {
            return Context.TextProvider.GetSharedLocalisedString(key);
        }

        protected void SetValidationIndicator(ValidationLevel level, string propertyName, ValidationRuleNames rulename)
        {
            // The resource key is the property name followed by the rule name. For example,
            // property 'Pin' with a rule named 'Length' looks up 'PinLength'. A null lookup falls
            // back to the bare property name as the message.
            var resourceId = propertyName + rulename.ToString();
            var localisedPropertyName = GetLocalisedString(resourceId) ?? propertyName;

            var indicator = new ValidationIndicator();
            indicator.PropertyName = propertyName;
            indicator.Message = localisedPropertyName;
            indicator.Level = level;

            Validation[propertyName] = indicator;
            // Raising 'Validation' as a whole makes bindings reread the collection, not a single
            // property.
            RaisePropertyChanged("Validation");
        }

        public ValidationCollection Validation
        {
            get { return _ValidationCollection; }
        }

        protected bool ValidateModel(Action validate)
        {
            // Clearing first means validate must add back every indicator that still applies. Only
            // Error-level entries make the result false; entries at other levels still pass.
            Validation.Clear();

            validate();

            var hasErrors = Validation.Any(a => a.Level == ValidationLevel.Error);
            if (hasErrors)
            {
                return false;
            }
            return true;
        }

        protected bool ShowSubViewModel<TViewModel, TResult>(IDictionary<string, string> parameterValues, Action<TResult> onResult) where TViewModel : BaseSubViewModel<TResult>
        {
            // A null dictionary is replaced with an empty one. A dictionary passed by the caller
            // is changed in place, because it gains the messageId entry.
            if (parameterValues == null)
            {
                parameterValues = new Dictionary<string, string>();
            }
            // 'messageId' is reserved, because BaseSubViewModel.InitFromBundle reads it to tag its
            // result.
            if (parameterValues.ContainsKey("messageId"))
            {
                throw (new ArgumentException("parameterValues cannot contain an item with the key 'messageId'"));
            }

            // A new id per call lets several pending sub-screens with the same TResult be told
            // apart.
            var messageId = Guid.NewGuid().ToString();
            parameterValues["messageId"] = messageId;
            MvxSubscriptionToken token = null;
            // token is declared before Subscribe so the handler can unsubscribe itself. The null
            // check covers a message that arrives before Subscribe has returned.
            token = Context.Messenger.Subscribe<ViewResultMessage<TResult>>((msg) =>
                {
                    // Every sub-screen with this TResult publishes the same message type, so the
                    // id comparison keeps only this call's result.
                    if (msg.MessageId != messageId)
                    {
                        return;
                    }
                    if (token != null)
                    {
                        Context.Messenger.Unsubscribe<ViewResultMessage<TResult>>(token);
                        _Tokens.Remove(token);
                    }
                    onResult(msg.Result);
                }, Cirrious.MvvmCross.Plugins.Messenger.MvxReference.Weak, messageId);
            _Tokens.Add(token);

            // The subscription exists before the sub-screen opens. The return value is
            // ShowViewModel's own success flag.
            return ShowViewModel<TViewModel>(parameterValues);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
        }
    }
}
