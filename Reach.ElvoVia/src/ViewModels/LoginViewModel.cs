/*
 * Drives the login screen. The email and password fields feed one login command, which validates
 * them, locks screen orientation and shows a cancellable busy modal while the login service runs.
 * It then either opens the home screen or shows an alert chosen by the failure code. On
 * construction, a stored default user prefills the fields, and Init can log in automatically when
 * that user's password was remembered.
 */
using System;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.ViewModels.Validation;
using Reach.ElvoVia.Enums;
using System.Threading.Tasks;
using System.Threading;

namespace Reach.ElvoVia.ViewModels
{
    [ClearTop]
    public class LoginViewModel : BaseViewModel
    {
        private const string LoggingInResourceKey = "LoginLoggingInProgressTitle";
        private const string FailedLoginUnknownErrorResourceKey = "FailedLoginUnknownError";
        private const string FailedLoginNoConnectionResourceKey = "FailedLoginNoConnection";
        private const string FailedLoginIncorrectDetailsResourceKey = "FailedLoginIncorrectDetails";

        private ILogger _Logger;
        private MvxCommand _LoginCommand;
        private ILoginService _LoginService;
        private IScreen _Screen;

        #region Property: RememberMe
        private bool _RememberMe;
        public bool RememberMe
        {
            set
            {
                var hasValueChanged = _RememberMe != value;
                _RememberMe = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => RememberMe);
                }
            }
            get
            {
                return _RememberMe;
            }
        }
        #endregion

        /// <summary>
        /// Set only when the stored default user had RememberPassword. Init reads it to decide on
        /// auto-login.
        /// </summary>
        private bool _Remembered;

        #region Property: EmailAddress
        private string _EmailAddress;
        public string EmailAddress
        {
            set
            {
                var hasValueChanged = _EmailAddress != value;
                _EmailAddress = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => EmailAddress);
                    // Also fires while the constructor prefills the fields, so _LoginCommand must
                    // exist before these setters first run.
                    _LoginCommand.RaiseCanExecuteChanged();
                }
            }
            get
            {
                return _EmailAddress;
            }
        }
        #endregion

        #region Property: Password
        private string _Password;
        public string Password
        {
            set
            {
                var hasValueChanged = _Password != value;
                _Password = value;
                if (hasValueChanged)
                {
                    this.RaisePropertyChanged(() => Password);
                    _LoginCommand.RaiseCanExecuteChanged();
                }
            }
            get
            {
                return _Password;
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// The command and _LoginService are set before LoadDefaultUserDetails. Prefilling calls
        /// _LoginCommand.RaiseCanExecuteChanged, and the service supplies the default user, so
        /// reversing the order would throw a NullReferenceException.
        /// </summary>
        public LoginViewModel(ViewModelContext context, ILogger logger, ILoginService loginService, IScreen screen) : base(context)
        {
            _Logger = logger;
            _LoginCommand = new MvxCommand(async () => await OnLogin(), () => { return CanLogin; });
            // Relays each CanExecuteChanged as a PropertyChanged for CanLogin, so views bound to
            // either one refresh together.
            _LoginCommand.CanExecuteChanged += (sender, args) =>
            {
                this.RaisePropertyChanged(() => CanLogin);
            };
            _LoginService = loginService;
            _Screen = screen;
            LoadDefaultUserDetails();

            DisplayHomeMenu = false;
            DisplayLogoutMenu = false;
        }
        #endregion

        public void Init(LoginViewModelNavigationOptions navOptions)
        {
            try
            {
                if (navOptions != null)
                {
                    // Auto-login needs both a remembered password and the caller's request. The
                    // Task from OnLogin is not awaited, so the login continues after Init returns.
                    if (_Remembered && navOptions.AutoLoginIfRememberMe)
                    {
                        InvokeOnMainThread(() => OnLogin());
                    }

                    if (navOptions.ShowUnhandledError)
                    {
                        Context.Application.DisplayGeneralErrorPrompt(false, "Unhandled error in navoptions", "Raised manually from LoginViewModel.Init");
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.WriteError("{0}", ex.ToString());
                throw;
            }


        }

        private void LoadDefaultUserDetails()
        {
            var defaultUser = _LoginService.GetDefaultUser();

            if (defaultUser != null)
            {

                EmailAddress = defaultUser.Email;
                // Without RememberPassword, only the email is prefilled and no auto-login happens.
                // Otherwise the stored PasswordHash fills Password and is what OnLogin sends.
                if (defaultUser.RememberPassword)
                {
                    Password = defaultUser.PasswordHash;
                    RememberMe = true;
                    _Remembered = true;
                }
            }
        }

        #region "Commands"

        public System.Windows.Input.ICommand LoginCommand { get { return _LoginCommand; } }

        #endregion

        #region "Methods"



        protected async Task OnLogin()
        {
            // Failing validation returns before orientation is locked or a modal opens, so nothing
            // needs undoing.
            if (!Validate())
            {
                return;
            }

            // Captures the field values now, so edits made while the modal is open do not affect
            // this attempt.
            var credentials = new UserLoginCredentials { Email = EmailAddress, Password = Password, RememberPassword = RememberMe };

            this._Screen.LockOrientation();

            var cancellationTokenSource = new CancellationTokenSource();

            LoginResult loginResult;
            using (var modal = Context.ModalProvider.GetBusyModal())
            {
                modal.TitleText = Context.TextProvider.GetLocalisedString(LoggingInResourceKey, GetType().Name);
                // Cancel signals the token given to the login service and closes the modal at
                // once. What Login then returns depends on how the service handles the token.
                modal.CancelCommand = new MvxCommand(() =>
                {
                    cancellationTokenSource.Cancel();
                    if (modal != null)
                        modal.Close();
                });
                modal.Show();
                loginResult = await this._LoginService.Login(credentials, cancellationTokenSource.Token);
                // The modal is closed here as well as by Cancel, and the using block disposes it
                // afterwards.
                modal.Close();
            }

            // A null User means failure whatever Code says. Failed and any unlisted code share the
            // unknown-error text; for example, Unauthorised shows the incorrect-details text.
            if (loginResult.User == null)
            {

                string alertMessage;
                switch (loginResult.Code)
                {
                    case LoginCodes.Failed:
                        alertMessage = GetLocalisedString(FailedLoginUnknownErrorResourceKey);
                        break;
                    case LoginCodes.NoConnection:
                        alertMessage = GetLocalisedString(FailedLoginNoConnectionResourceKey);
                        break;
                    case LoginCodes.Unauthorised:
                        alertMessage = GetLocalisedString(FailedLoginIncorrectDetailsResourceKey);
                        break;
                    default:
                        alertMessage = GetLocalisedString(FailedLoginUnknownErrorResourceKey);
                        break;
                }

                // Orientation stays locked until this alert is dismissed.
                Context.ModalProvider.GetAlertModal(alertMessage, () =>
                {
                    _Screen.UnlockOrientation();
                }).Show();

            }
            else
            {
                _Screen.UnlockOrientation();
                this.ShowHomeScreen();
                this.Close(this);
            }

        }

        private bool Validate()
        {
            // Both checks run independently, so with both fields empty, two Required indicators
            // are set in one pass.
            return ValidateModel(() =>
            {
                if(string.IsNullOrEmpty(EmailAddress))
                {
                    SetValidationIndicator(ValidationLevel.Error, "EmailAddress", ValidationRuleNames.Required);
                }
                if(string.IsNullOrEmpty(Password))
                {
                    SetValidationIndicator(ValidationLevel.Error, "Password", ValidationRuleNames.Required);
                }
            });
        }

        /// <summary>
        /// Always true, so the command is never disabled; empty fields are caught by Validate
        /// instead.
        /// </summary>
        public bool CanLogin { get { return true; } }

        #endregion
    }
}
