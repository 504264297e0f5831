/*
 * Picks the first screen when the app starts. Until the startup service reports
 * CompletedSuccessfully, it shows the startup screen and kicks off the startup actions. After that
 * it shows home for a logged-in current user and login otherwise.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia
{
    public class AppStart : MvxNavigatingObject, IMvxAppStart
    {
        public void Start(object hint = null)
        {
            var appStartService = Mvx.Resolve<IApplicationStartupService>();
            if (appStartService.Status != BusyStatus.CompletedSuccessfully)
            {
                ShowViewModel<StartupViewModel>();
                // Not awaited, so Start returns while the startup actions are still running.
                appStartService.BeginStartupActionsAsync();
            }
            else
            {
                User current = Mvx.Resolve<IApplication>().CurrentUser;
                if (current != null && current.IsLoggedIn)
                {
                    ShowViewModel<HomeViewModel>();
                }
                else
                {
                    ShowViewModel<LoginViewModel>(new LoginViewModelNavigationOptions { AutoLoginIfRememberMe = false });
                }
            }
        }
    }
}
