/*
 * Flags and message text passed when navigating to the login screen. AppStart sets only
 * AutoLoginIfRememberMe, to false, and leaves the rest at their defaults.
 */
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Enums;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;

namespace Reach.ElvoVia.ViewModels
{
    public class LoginViewModelNavigationOptions
    {
        public bool AutoLoginIfRememberMe { get; set; }
        public bool ShowUnhandledError { get; set; }
        public bool LoginCredentialsHaveChangedOnServer { get; set; }
        public bool ShowMessage { get; set; }
        public string MessageText { get; set; }
    }
}
