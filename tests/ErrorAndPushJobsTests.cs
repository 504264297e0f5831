/*
 * Drives the running app through AppHarness and checks three background jobs: an unhandled
 * exception on the UI thread, a push alert delivered through GcmClient, and the push registration
 * id. Each test starts at the login screen via StartedApp. The helpers inject an event and then
 * call AppHarness.Idle, so the next assertion sees the state after the app has handled it. The
 * error test reads the uploaded report from the harness's server state. The push tests read stored
 * alerts through Mvx.Resolve and read the uploaded device record after a sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Gcm.Client;
using Reach.ElvoVia.Contracts.Repos;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    public class ErrorAndPushJobsTests
    {
        // An exception no app code catches, in a message of the UI thread, as the platform delivers one.
        static void RaiseOnUiThread(string message)
        {
            // Post only queues the throwing action on the main looper; Idle lets that message run,
            // so the caller's next assertion sees the app's reaction.
            new Handler(Looper.MainLooper).Post(() => throw new InvalidOperationException(message));
            AppHarness.Idle();
        }

        static AppHarness StartedApp()
        {
            var app = new AppHarness();
            // Blocks until LoginView is current, so every test begins from the same screen
            // whatever the app shows while starting.
            AppHarness.WaitFor(() => app.Activity == "LoginView");
            return app;
        }

        static void PushAlert(int messageId, string text)
        {
            // The payload's UserId "11" is the user that later assertions look up; Assert.True
            // fails the test if Deliver does not accept the message.
            Assert.True(GcmClient.Deliver(Application.Context.PackageName, new Dictionary<string, string> { ["name"] = "AlertText",
                ["MessageId"] = messageId.ToString(), ["AlertText"] = text, ["UserId"] = "11", ["SentOn"] = DateTime.Now.ToString("o") }));
            AppHarness.Idle();
        }

        [Fact]
        public void AnUnhandledError_ShowsTheErrorScreen_OkClosesIt_SendErrorReportUploadsMessageStackLogsAndDatabase()
        {
            using (var app = StartedApp())
            {
                app.LogIn();
                app.Press("Cancel");
                app.Choose("About");
                RaiseOnUiThread("First failure");
                // Although About was open, the error screen replaces it, and OK below lands on
                // HomeView.
                Assert.Equal("GenericErrorActivity", app.Activity);
                Assert.Contains("\"Sorry, something went wrong.\" [Send error report] [OK]", app.Screen);
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);

                RaiseOnUiThread("Second failure");
                app.Press("Send error report");
                // The upload runs in the background, so WaitFor polls until a file arrives. Single
                // then also proves the first error, closed with OK, sent no report.
                Assert.NotEqual("GenericErrorActivity", app.Activity);
                AppHarness.WaitFor(() => app.State.ApplicationFiles.Count > 0);
                var files = app.State.ApplicationFiles.Single();
                Assert.Equal("Second failure", (string)files["ErrorMessage"]);
                // The trace must name the helper that threw, which shows the captured exception's
                // own stack was sent.
                Assert.Contains(nameof(RaiseOnUiThread), (string)files["ErrorStackTrace"]);
                Assert.Equal(11, (int)files["UserId"]);
                Assert.Contains(files["LogFiles"], f => ((string)f["Content"]).Contains("Processing an unhandled exception."));
                // A SQLite database file begins with the text "SQLite format 3", so decoding the
                // base64 start checks that a real database was attached.
                Assert.StartsWith("SQLite format 3", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String((string)files["DbContent"])));
            }
        }

        [Fact]
        public void APushUserAlert_NotifiesOpensLoginOrHome_IsStoredForItsUser_ShowsInTheBar_AndAcknowledgingRemovesIt()
        {
            using (var app = StartedApp())
            {
                PushAlert(7, "Visit outlet 501 today");
                // Notifications are keyed by the message id passed to PushAlert.
                Assert.Equal("New message", Device.Notifications[7].ContentTitle);
                Device.TapNotification(7);
                AppHarness.Idle();
                Assert.Equal("LoginView", app.Activity);
                // Tapping the notification removes it from the bar.
                Assert.Empty(Device.Notifications);

                app.LogIn();
                app.Press("Cancel");
                PushAlert(8, "Call the office");
                Device.TapNotification(8);
                AppHarness.Idle();
                Assert.Equal("HomeView", app.Activity);
                Assert.Contains("Call the office", app.Screen);
                Assert.Contains("Visit outlet 501 today", app.Screen);
                // Both alerts are stored for user 11, including the one that arrived before login.
                Assert.Equal(2, Mvx.Resolve<INotificationData>().GetNotificationsForUser(11).Count);

                // The first child of Root opens the alerts. They show one dialog at a time, in
                // order, and each Acknowledge moves on to the next until the store is empty.
                Device.Click(((ViewGroup)Device.Find("Root")).GetChildAt(0));
                AppHarness.Idle();
                Assert.Contains("Dialog: AlertDialog \"Visit outlet 501 today (Sent on: ", app.Screen);
                app.Press("Acknowledge");
                Assert.DoesNotContain("Visit outlet 501 today", app.Screen);
                Assert.Contains("Dialog: AlertDialog \"Call the office (Sent on: ", app.Screen);
                app.Press("Acknowledge");
                Assert.DoesNotContain("Call the office", app.Screen);
                Assert.Empty(Mvx.Resolve<INotificationData>().GetNotificationsForUser(11));
            }
        }

        [Fact]
        public void RegisteringForPush_StoresTheRegistrationId_AndTheNextSyncSendsItWithTheDevice()
        {
            using (var app = StartedApp())
            {
                // Registration has already run during start-up, so the id is read before any login
                // or sync.
                var registrationId = Mvx.Resolve<IApplicationSettingsData>().GetApplicationSettings().GcmRegistrationId;
                Assert.False(string.IsNullOrEmpty(registrationId));
                app.LogInAndSync();
                // The harness's server state must hold exactly one device, carrying the same id.
                Assert.Equal(registrationId, (string)app.State.Devices.Single()["PushMessagingRegistrationId"]);
            }
        }
    }
}
