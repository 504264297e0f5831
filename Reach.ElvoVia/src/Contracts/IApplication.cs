/*
 * Application-wide contract that holds the signed-in user and their settings, exposes the current
 * view and version strings, and offers error prompts, push registration, update download and
 * install, restart, device and display logging, and alert display.
 */
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts.PushMessaging;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts
{
    public interface IApplication
    {
        User CurrentUser { get; set; }

        UserSettings CurrentUserSettings { get; set; }

        IView CurrentView { get; }

        string CurrentVersion { get; }

        string MinRequiredServerVersion { get; }
        void DisplayGeneralErrorPrompt(bool andCloseCurrentScreen, string errorMessage, string stackTrace);
        void RegisterForPushMessages(IPushMessagingManager pushManager);
        Task DownloadAndInstallUpdate(string setupUrl);
        void WriteDeviceDetailsToLog();
        void Restart();
        void LogDisplayAndUserDetailsInInsights();

        void DisplayAlert(UserAlertPushMessage message);
    }
}
