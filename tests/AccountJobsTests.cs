/*
 * Drives the running app through an AppHarness for the account flows: logging in online and then
 * offline, the messages for empty fields, a wrong password and a stopped server, the home screen
 * and its first-login sync prompt, the options menu and Back, the About screen, saving and
 * resetting settings, the unlock code, and logout. Each test starts the app with Started and
 * disposes the harness at the end, which stops the sync server and fails on any recorded crash.
 * Each harness tap, press and menu choice waits for the device to become idle, so Screen and
 * Activity show the settled state. Work the app runs off the UI thread is awaited with WaitFor.
 * The tests check what a flow stored by reading the repositories and the credential store through
 * the Mvx container.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Credentials;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>Log in, home, menu and Back, about, settings, unlock code and logout, as a person uses them.</summary>
    public class AccountJobsTests
    {
        /// <summary>
        /// Builds a harness, which starts the app, and blocks until the login activity is current;
        /// if startup stops at a dialog instead, WaitFor fails the test after 30 seconds.
        /// </summary>
        static AppHarness Started()
        {
            var app = new AppHarness();
            AppHarness.WaitFor(() => app.Activity == "LoginView");
            return app;
        }

        /// <summary>
        /// Logs in and asserts that Home is shown, then presses Cancel on any open dialog, such as
        /// the first-login sync prompt, so callers carry on from Home without syncing.
        /// </summary>
        static void LogInToHome(AppHarness app, string email = "ann@example.com", string password = "ann-pass1")
        {
            app.LogIn(email, password);
            Assert.Equal("HomeView", app.Activity);
            if (Device.Dialogs.Count > 0) app.Press("Cancel");
        }

        /// <summary>
        /// Reads the user row through the container on each call, so it reflects what the last flow
        /// wrote.
        /// </summary>
        static bool LoggedIn(string email) => Mvx.Resolve<IUserData>().GetUserByEmail(email).IsLoggedIn;

        [Fact]
        public void LogIn_OnlineFirst_RememberMeFillsTheFormNextTime_ThenOfflineWithTheStoredHash()
        {
            using (var app = Started())
            {
                var requests = new List<string>();
                // Records each resource name the sync server receives; the callback runs on the
                // server's threads while the test reads the list, hence the lock.
                app.State.Received = r => { lock (requests) requests.Add(r); };
                // Remember me is checked before the first login so that after logout the form
                // comes back filled in.
                app.Check("loginRememberMeCheckBox", true);
                LogInToHome(app);
                Assert.Contains("Login", requests);
                app.Choose("Log out");

                // After logout the form holds the email and the stored password hash, not the
                // typed password, and tapping Login with that hash still reaches Home.
                var hash = Mvx.Resolve<IUserData>().GetUserByEmail("ann@example.com").PasswordHash;
                Assert.Contains("#loginEmailTextBox \"ann@example.com\"", app.Screen);
                Assert.Contains("#loginPasswordTextBox \"" + hash + "\"", app.Screen);
                Assert.Contains("#loginRememberMeCheckBox [x]", app.Screen);
                app.Tap("loginButton");
                Assert.Equal("HomeView", app.Activity);
                app.Choose("Log out");

                // With the server stopped, the third login can only succeed by checking the typed
                // password against the stored hash; the empty request list shows that nothing
                // reached the server.
                app.Server.StopAsync().Wait();
                requests.Clear();
                app.Type("loginPasswordTextBox", "ann-pass1");
                app.Tap("loginButton");
                Assert.Equal("HomeView", app.Activity);
                Assert.Empty(requests);
                Assert.True(LoggedIn("ann@example.com"));
            }
        }

        [Fact]
        public void LogIn_EmptyFields_WrongPassword_AndNoServer_SayWhatIsWrong()
        {
            using (var app = Started())
            {
                // With both fields empty, each field shows its own inline error and no dialog
                // opens.
                app.Tap("loginButton");
                Assert.Contains("error \"Please enter your email address.\"", app.Screen);
                Assert.Contains("error \"Please enter your password.\"", app.Screen);
                Assert.Empty(Device.Dialogs);

                // A wrong password produces a dialog instead of inline errors.
                app.LogIn("ann@example.com", "wrong");
                Assert.DoesNotContain("error \"", app.Screen);
                Assert.Contains("\"Login failed: incorrect email address or password.\"", app.Screen);
                app.Press("OK");

                // With the server stopped, the default credentials fail with a connection message,
                // and the app stays on the login screen.
                app.Server.StopAsync().Wait();
                app.LogIn();
                Assert.Contains("\"Login failed: no connection to the server.\"", app.Screen);
                app.Press("OK");
                Assert.Equal("LoginView", app.Activity);
            }
        }

        [Fact]
        public void Home_ShowsTitle_PromptsToSyncOnTheFirstLoginOfTheDay_AndItsButtonsOpenTheirScreens()
        {
            using (var app = Started())
            {
                // The first login of the day greets the user on Home and offers a sync; OK opens
                // SyncView, and its result dialog is awaited because the sync runs off the UI
                // thread.
                app.LogIn();
                Assert.Contains("#txtDetails \"Home Ann\"", app.Screen);
                Assert.Contains("\"This is your first login today. Sync now?\" [OK] [Cancel]", app.Screen);
                app.Press("OK");
                Assert.Equal("SyncView", app.Activity);
                AppHarness.WaitFor(() => Device.Dialogs.Count > 0);
                app.Press("OK");

                // LastLoggedIn is read before the second login so the test can check that it
                // advanced, and that the second login of the day shows no prompt.
                var firstLogin = Mvx.Resolve<IUserData>().GetUserByEmail("ann@example.com").LastLoggedIn;
                app.Choose("Log out");
                LogInToHome(app);
                Assert.Empty(Device.Dialogs);
                Assert.True(Mvx.Resolve<IUserData>().GetUserByEmail("ann@example.com").LastLoggedIn > firstLogin);
                // Recent information opens the work allocation screen; the upload and flex-visit
                // buttons each sync first, and after OK they return to Home or open the visit
                // campaign screen.
                app.Tap("accessRecentInformationButton");
                Assert.Equal("WorkAllocationActivity", app.Activity);
                app.Choose("Home");
                app.Tap("visitResultsUploadButton");
                Assert.Equal("SyncView", app.Activity);
                AppHarness.WaitFor(() => Device.Dialogs.Count > 0);
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);
                app.Tap("acceptFlexVisitsButton");
                Assert.Equal("SyncView", app.Activity);
                AppHarness.WaitFor(() => Device.Dialogs.Count > 0);
                app.Press("OK");
                Assert.Equal("AcceptVisitsCampaignActivity", app.Activity);
            }
        }

        [Fact]
        public void Menu_OffersWhatEachScreenAllows_AndBackReturns()
        {
            using (var app = Started())
            {
                // On the login screen the menu has only Settings and About; after login Log out is
                // added, and screens other than Home also add Home.
                Assert.Equal(new[] { "Settings", "About" }, Device.Menu());
                app.Choose("About");
                Assert.Equal("AboutView", app.Activity);
                app.Back();
                Assert.Equal("LoginView", app.Activity);

                LogInToHome(app);
                Assert.Equal(new[] { "Settings", "Log out", "About" }, Device.Menu());
                app.Choose("Settings");
                Assert.Equal("SettingsView", app.Activity);
                Assert.Equal(new[] { "Home", "Settings", "Log out", "About" }, Device.Menu());
                app.Back();
                Assert.Equal("HomeView", app.Activity);

                app.Tap("accessRecentInformationButton");
                Assert.Equal(new[] { "Home", "Settings", "Log out", "About" }, Device.Menu());
                app.Choose("About");
                Assert.Equal("AboutView", app.Activity);
                app.Back();
                Assert.Equal("WorkAllocationActivity", app.Activity);
                // Up is a direct device call rather than a harness wrapper, so Idle must be called
                // before the activity is read.
                Device.Up();
                AppHarness.Idle();
                Assert.Equal("HomeView", app.Activity);
            }
        }

        [Fact]
        public void About_ShowsTheManifestVersionAndTheServer()
        {
            using (var app = Started())
            {
                // The version number and name come from the manifest, and the server name comes
                // from the current settings.
                app.Choose("About");
                Assert.Contains("#aboutVersionNumber \"Version number: 1\"", app.Screen);
                Assert.Contains("#aboutVersionName \"Version name: 1.0.0.0\"", app.Screen);
                Assert.Contains("#aboutBuildType \"Server: Live\"", app.Screen);
            }
        }

        [Fact]
        public void Settings_SaveCloses_AndResetShowsProgressThenRestartsAtTheSplashWithANewDatabase()
        {
            using (var app = Started())
            {
                LogInToHome(app);
                app.Choose("Settings");
                // Saving asks for confirmation; OK closes Settings and returns to Home.
                app.Check("settingsDataSaverCheckbox", true);
                app.Tap("settingsSaveSettingsButton");
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);
                // Including inactive campaigns makes the next sync fetch everything again.
                Assert.Equal(new DateTime(1980, 1, 1), Mvx.Resolve<IUserData>().GetUserByEmail("ann@example.com").LastSyncGcTime);

                app.Choose("Settings");
                // Reset asks for confirmation before anything is removed.
                app.Tap("settingsResetPasswordButton");
                Assert.Contains("\"Reset the application? All data on this device will be removed.\"", app.Screen);
                var hold = new ManualResetEventSlim();
                // Blocks the reset when it publishes 60 percent, for up to 10 seconds, so its
                // progress dialog can be read while it is running; hold.Set releases it.
                var token = Mvx.Resolve<IMvxMessenger>().Subscribe<ResetBusyChangedMessage>(m => { if (m.PercentComplete == 60) hold.Wait(10000); }, MvxReference.Strong);
                var process = new List<string>();
                Action<int> ended = status => process.Add("ended " + status);
                Action starting = () => process.Add("starting");
                // Process events are recorded to check that the app exits with status 0 before a
                // new process starts.
                Device.ProcessEnded += ended;
                Device.ProcessStarting += starting;
                try
                {
                    app.Press("Yes");
                    AppHarness.WaitFor(() => app.Screen.Contains("Recreating database..."));
                    Assert.Contains("Resetting Application", app.Screen);
                    Assert.Contains("20/100", app.Screen);
                    hold.Set();
                    AppHarness.WaitFor(() => app.Screen.Contains("The application must now terminate."));
                    app.Press("OK");
                    AppHarness.WaitFor(() => app.Activity == "LoginView");
                }
                finally
                {
                    Device.ProcessEnded -= ended;
                    Device.ProcessStarting -= starting;
                    hold.Set();
                    token.Dispose();
                }
                Assert.Equal(new[] { "ended 0", "starting" }, process);
                // The empty email field shows that the remembered data is gone; logging in again
                // shows that the recreated database works with the server.
                Assert.Contains("#loginEmailTextBox \"\"", app.Screen);
                LogInToHome(app);
            }
        }

        [Fact]
        public void UnlockCode_WrongOrEmptyCodeSaysSo_AndServerStaysLocked()
        {
            using (var app = Started())
            {
                // Before a valid unlock code is entered, the server spinner lists every server but
                // is disabled.
                app.Choose("Settings");
                Assert.Contains("#settingsServerSpinner choices: Dev | Test | Uat | Live (disabled)", app.Screen);
                app.Tap("settingsUnlockCodeButton");
                // An empty code and a wrong code both give the same dialog and leave the spinner
                // disabled.
                app.Tap("submitUnlockCodeButton");
                Assert.Contains("\"Invalid code.\"", app.Screen);
                app.Press("OK");
                app.Type("unlockCodeTextBox", "1234");
                app.Tap("submitUnlockCodeButton");
                Assert.Contains("\"Invalid code.\"", app.Screen);
                app.Press("OK");
                Assert.Contains("#settingsServerSpinner choices: Dev | Test | Uat | Live (disabled)", app.Screen);
                // Resend hides the code box; the disabled spinner rejects a pick with
                // InvalidOperationException.
                app.Tap("resendUnlockCodeButton");
                Assert.DoesNotContain("#unlockCodeTextBox", app.Screen);
                Assert.Throws<InvalidOperationException>(() => app.Pick("settingsServerSpinner", 0));
            }
        }

        [Fact]
        public void Logout_ReturnsToLogin_LogsTheUserOut_AndClearsTheStoredCredentials()
        {
            using (var app = Started())
            {
                LogInToHome(app);
                // Login leaves a credential under the "Hashed" key; a confirmed logout from a
                // screen other than Home removes it and marks the user logged out.
                var credentials = Mvx.Resolve<IReachCredentialStore>();
                Assert.NotNull(credentials.GetCredential(null, "Hashed"));
                app.Tap("accessRecentInformationButton");
                app.Choose("Log out");
                app.Press("Yes");
                Assert.Equal("LoginView", app.Activity);
                Assert.False(LoggedIn("ann@example.com"));
                Assert.Null(credentials.GetCredential(null, "Hashed"));
            }
        }
    }
}
