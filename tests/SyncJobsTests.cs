/*
 * Drives the app through the harness to exercise sync from Home's sync button, checking both the
 * screens and the server state exposed by app.State. LoggedIn gives each test a logged-in Home
 * screen. Sync taps the sync button and hands off to Finished, which polls the screen dump for the
 * dialog that ends the sync and returns its message. Some tests call app.Hold on the Callfiles
 * request to get a gate that pauses the sync mid-download, then inspect progress or abort before
 * releasing the gate with Set. Other tests edit the server state between syncs to provoke version,
 * password, update and support-request outcomes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Reach.ElvoVia.Android;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Sync with the server from Home's sync button, through the app on the device, against the sync server replacement.
    /// </summary>
    public class SyncJobsTests
    {
        // Logs in (declining the first-login sync prompt) and lands on Home.
        static AppHarness LoggedIn(string email = "ann@example.com", string password = "ann-pass1")
        {
            var app = new AppHarness();
            // A new harness starts the app, so the test waits until the login screen is the
            // current activity before typing credentials.
            AppHarness.WaitFor(() => app.Activity == "LoginView");
            app.LogIn(email, password);
            // Cancel declines the sync prompt after the first login, so every test starts its own
            // sync; the assert confirms the prompt returned to Home.
            app.Press("Cancel");
            Assert.Equal("HomeView", app.Activity);
            return app;
        }

        // Taps Home's sync button and waits for the message the sync ends with.
        static string Sync(AppHarness app)
        {
            app.Tap("visitResultsUploadButton");
            return Finished(app);
        }

        /// <summary>
        /// Polls until the screen dump has a line that starts with Dialog: and whose trimmed end is
        /// a closing quote followed by [OK]. It then returns the text between the first pair of
        /// double quotes, so Dialog: "Sync successful." [OK] yields Sync successful. A message that
        /// contained a double quote would be cut short there.
        /// </summary>
        static string Finished(AppHarness app)
        {
            string line = null;
            // The assignment inside the lambda keeps the matching line, so it need not be searched
            // for again once the wait ends.
            AppHarness.WaitFor(() => (line = app.Screen.Split('\n').FirstOrDefault(l => l.StartsWith("Dialog:") && l.TrimEnd().EndsWith("\" [OK]"))) != null);
            return line.Split('"')[1];
        }

        [Fact]
        public void FullSync_RegistersUploadsAndDownloads_ShowsProgress_ThenTheWorkShowsInWorkAllocation()
        {
            using (var app = LoggedIn())
            {
                // The gate keeps the Callfiles request from completing until Set is called. That
                // holds the sync on the download step long enough to read the busy text and
                // progress bar.
                var gate = app.Hold("Callfiles");
                app.Tap("visitResultsUploadButton");
                AppHarness.WaitFor(() => app.Screen.Contains("\"Downloading visits 1 of 1\""));
                Assert.Contains("#BusyStatusText \"Downloading...\"", app.Screen);
                // The upload bar already reads 100/100 while visits download, so the upload step
                // has finished by then.
                Assert.Contains("#syncUploadProgressBar 100/100", app.Screen);
                // Releasing the gate lets the held request complete and the sync run to its end.
                gate.Set();
                Assert.Equal("Sync successful.", Finished(app));
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);

                // After the sync the server holds exactly one registered device, with the app's
                // version name, and one sync history whose end time is set.
                var device = Assert.Single(app.State.Devices);
                Assert.Equal("1.0.0.0", (string)device["AppVersionName"]);
                var history = Assert.Single(app.State.SyncHistories);
                Assert.NotNull((DateTime?)history["EndDateTime"]);
                // The sync also downloads the campaign brief PDF into app storage under
                // GlobalConnect/CampaignMedia.
                Assert.True(File.Exists(Path.Combine(app.Storage, "GlobalConnect", "CampaignMedia", "brief-101.pdf")));

                // Work allocation must list the Winter Range Audit campaign but not the Autumn
                // one.
                app.Tap("accessRecentInformationButton");
                Assert.Contains("\"Winter Range Audit\"", app.Screen);
                Assert.DoesNotContain("Autumn Promotion Check", app.Screen);
                // Index 1 picks the second row of the campaign list and then of the period list,
                // to reach the visit list.
                app.Pick("WorkAllocationCampaignListView", 1);
                app.Pick("list_Periods", 1);
                Assert.Contains("#textView_outletName \"Corner Stores Harbour St\"", app.Screen);
                // Starting the visit opens its question groups, where the downloaded survey's
                // group description appears.
                app.Tap("btn_start_visit");
                Assert.Contains("#textView_description \"On the shelf\"", app.Screen);
            }
        }

        [Fact]
        public void AbortingARunningSync_AsksFirst_AndBackLeavesWithoutAsking_BothStopTheSync()
        {
            using (var app = LoggedIn())
            {
                // The sync is held on the download step, so it is still running when the cancel
                // button is tapped.
                var gate = app.Hold("Callfiles");
                app.Tap("visitResultsUploadButton");
                AppHarness.WaitFor(() => app.Screen.Contains("\"Downloading visits 1 of 1\""));
                app.Tap("CancelSyncButton");
                Assert.Contains("\"Abort the sync?\"", app.Screen);
                // Answering No keeps the sync screen open.
                app.Press("No");
                Assert.Equal("SyncView", app.Activity);
                app.Tap("CancelSyncButton");
                app.Press("Yes");
                Assert.Equal("HomeView", app.Activity);
                // This first gate is released only after the abort, so its late reply reaches a
                // sync that has already been stopped.
                gate.Set();

                // A fresh gate holds the second sync at the same point, and this time Back leaves
                // the sync screen without any confirmation.
                gate = app.Hold("Callfiles");
                app.Tap("visitResultsUploadButton");
                AppHarness.WaitFor(() => app.Screen.Contains("\"Downloading visits 1 of 1\""));
                app.Back();
                Assert.Equal("HomeView", app.Activity);
                gate.Set();
                // The sleep and Idle give the released request time to finish and any follow-up
                // work time to run. The checks that follow would then catch a dialog or navigation
                // produced by the abandoned sync.
                Thread.Sleep(1000);
                AppHarness.Idle();
                Assert.Equal("HomeView", app.Activity);
                Assert.Empty(Device.Dialogs);
                // Each of the two aborted runs left a sync history with no end time.
                Assert.Equal(new DateTime?[] { null, null }, app.State.SyncHistories.Select(h => (DateTime?)h["EndDateTime"]));
                // The query runs through Device.Run and confirms that neither aborted sync stored
                // any callfile on the device.
                Assert.Equal(0, Device.Run(() => BaseData.Database.GetByQueryString<Callfile>("SELECT * FROM Callfile").Count));
            }
        }

        [Fact]
        public void Upload_SendsCompletedResponsesAndPhotos_ThenTheyLeaveTheDevice()
        {
            using (var app = LoggedIn())
            {
                // A first sync fills the device with downloaded work, so the response below can be
                // attached to visit 401.
                Assert.Equal("Sync successful.", Sync(app));
                app.Press("OK");
                var userId = MainApp.Current.CurrentUser.Id;
                var response = new SurveyResponse { SurveyId = 301, CallfileVisitId = 401, CreatedByUserId = userId, ExitStatusId = 1,
                    CreatedDateTime = DateTime.Now, UpdatedDateTime = DateTime.Now, VisitDate = DateTime.Today, VisitTimeIn = DateTime.Now, VisitTimeOut = DateTime.Now };
                // A completed response, two item responses and a photo are written straight into
                // the device database. The response's Id is read after its insert and used to link
                // both item responses to it.
                Device.Run(() =>
                {
                    SurveyResponseData.Insert(response);
                    SurveyItemResponseData.Insert(new SurveyItemResponse { SurveyResponseId = response.Id, SurveyItemId = 907, SurveyItemTypeId = 7, ResponseText = "Sam", IsActive = true, PassedValidation = true });
                    SurveyItemResponseData.Insert(new SurveyItemResponse { SurveyResponseId = response.Id, SurveyItemId = 901, SurveyItemTypeId = 3, IsActive = true, PassedValidation = true });
                    return PhotoData.Insert(new Photo { ImageId = "img-1", NameOfFile = "Photo_1.jpg", Content = new byte[] { 1, 2, 3 }, ContentType = "image/jpeg", RefId = 907, CallfileVisitId = 401 });
                });

                Assert.Equal("Sync successful.", Sync(app));
                // The server received one response for visit 401 that carries only one item
                // response, the one with text, although two were inserted.
                var sent = Assert.Single(app.State.SurveyResponses);
                Assert.Equal(401, (int)sent["CallfileVisitId"]);
                var item = Assert.Single(sent["SurveyItemResponseCollection"]);
                Assert.Equal("Sam", (string)item["ResponseText"]);
                var photo = Assert.Single(app.State.Photos);
                // Photo content travels as Base64 and decodes back to the three inserted bytes.
                Assert.Equal(new byte[] { 1, 2, 3 }, Convert.FromBase64String((string)photo["Content"]));
                // The latest sync history counts one upload and one photo.
                Assert.Equal(1, (int)app.State.SyncHistories.Last()["Uploads"]);
                Assert.Equal(1, (int)app.State.SyncHistories.Last()["Photos"]);
                // After the upload, the response, the photos for visit 401 and the visit itself
                // are all gone from the device.
                Assert.Null(Device.Run(() => SurveyResponseData.GetSurveyResponse(response.Id)));
                Assert.Empty(Device.Run(() => PhotoData.GetPhotosForCallfileVisit(401)));
                Assert.Null(Device.Run(() => BaseData.Database.Get<CallfileVisit>(401)));
            }
        }

        [Fact]
        public void SyncErrors_VersionsBelowTheMinimum_PasswordChanged_ServerUnreachable()
        {
            using (var app = LoggedIn())
            {
                // versions is read from the server's data, and each change below applies to the
                // next sync without a restart.
                var versions = app.State.Data["VersionInformation"];
                versions["ServerVersion"] = "0.9.0.0";
                Assert.Equal("Sync failed: the server's version is below the minimum this app needs.", Sync(app));
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);

                versions["ServerVersion"] = "1.2.0.0";
                // With the server version acceptable again, a minimum client version of 1.1.0
                // fails the sync. This failure leaves the sync screen open, so Back is needed to
                // reach Home.
                versions["MinRequiredClientVersion"] = "1.1.0";
                Assert.Equal("Sync failed: this app's version is below the minimum the server needs. Please update.", Sync(app));
                app.Press("OK");
                Assert.Equal("SyncView", app.Activity);
                app.Back();
                Assert.Equal("HomeView", app.Activity);

                versions["MinRequiredClientVersion"] = "1.0.0";
                var user = app.State.User("ann@example.com");
                // Both the plain password and its salted hash change, so the server rejects the
                // credentials the app still holds.
                user["Password"] = "ann-new1";
                user["PasswordHash"] = SyncServer.SyncState.HashPassword("ann-new1", (string)user["Salt"]);
                Assert.Equal("Your password has changed. Please log in again.", Sync(app));
                app.Press("OK");
                // Unlike the other failures, this one sends the app to the login screen.
                Assert.Equal("LoginView", app.Activity);

                app.LogIn("ann@example.com", "ann-new1");
                Assert.Equal("HomeView", app.Activity);
                // Stopping the server makes the next request fail to connect.
                app.Server.StopAsync().Wait();
                Assert.Equal("Sync failed: no connection to the server.", Sync(app));
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);
            }
        }

        [Fact]
        public void UpdateAvailable_OptionalAtStartupAsks_NoGoesToLogin_MandatoryAtSyncInstalls_YesInstallsTheServersPackage()
        {
            // start: false lets the server's application details be changed before the app starts
            // and checks them.
            using (var app = new AppHarness(start: false))
            {
                var detail = app.State.Data["ApplicationDetail"];
                // The setup file shipped with the tests is read so the package the app opens can
                // be compared byte for byte.
                var package = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files", (string)detail["SetupFile"]));
                detail["ApplicationVersion"] = "1.1.0.0";
                app.Start();
                AppHarness.WaitFor(() => app.Screen.Contains("\"A new version of the app is available. Install it now?\""));
                app.Press("No");
                AppHarness.WaitFor(() => app.Activity == "LoginView");
                app.LogIn();
                app.Press("Cancel");
                // Once MandatoryInstall is set, the sync opens the downloaded package without
                // asking, and no device gets registered.
                detail["MandatoryInstall"] = true;
                app.Tap("visitResultsUploadButton");
                AppHarness.WaitFor(() => Device.Opened.Count > 0);
                Assert.Equal(package, File.ReadAllBytes(Device.Opened.Single().Intent.Data.Path));
                Assert.Empty(app.State.Devices);

                detail["MandatoryInstall"] = false;
                // Device.Reset clears the recorded dialogs and opened intents before the app
                // starts again.
                Device.Reset();
                app.Start();
                AppHarness.WaitFor(() => Device.Dialogs.Count > 0);
                app.Press("Yes");
                AppHarness.WaitFor(() => Device.Opened.Count > 0);
                var opened = Assert.Single(Device.Opened);
                // Answering Yes opens the package with the Android package-archive MIME type.
                Assert.Equal("application/vnd.android.package-archive", opened.Intent.Type);
                Assert.Equal(package, File.ReadAllBytes(opened.Intent.Data.Path));
            }
        }

        [Fact]
        public void SupportRequests_UploadLogsAndDatabase_ThenOverrideTheDatabaseWithTheServersOne()
        {
            // This user's server record asks for a support request, so the sync ends with the
            // support-request message instead of the usual one.
            using (var app = LoggedIn("bob@example.com", "bob-pass2"))
            {
                Assert.Equal("The support request is complete.", Sync(app));
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);
                var files = Assert.Single(app.State.ApplicationFiles);
                // The uploaded files are recorded under user id 12 and include log files.
                Assert.Equal(12, (int)files["UserId"]);
                Assert.NotEmpty(files["LogFiles"]);
                var held = Convert.FromBase64String((string)files["DbContent"]);
                // The uploaded database matches the phone's database file, and the request flag is
                // cleared afterwards.
                Assert.Equal(File.ReadAllBytes(app.DbFile), held);
                Assert.False((bool)app.State.User("bob@example.com")["SupportRequestForDbAndLogs"]);

                // Appending text makes the local file differ from held, so a later comparison
                // shows whether the override replaced it.
                File.AppendAllText(app.DbFile, "changed");
                // Content that is not Base64 fails the override and leaves the phone's database alone.
                files["DbContent"] = "not Base64";
                // local is a snapshot taken before the failing override, to prove the file was
                // left unchanged.
                var local = File.ReadAllBytes(app.DbFile);
                app.Tap("visitResultsUploadButton");
                AppHarness.WaitFor(() => app.Screen.Contains("\"Sync failed: the server reported an error.\""));
                app.Press("OK");
                Assert.Equal(local, File.ReadAllBytes(app.DbFile));
                // With valid Base64 of the earlier upload, the override writes that content back
                // over the local file.
                files["DbContent"] = Convert.ToBase64String(held);
                Assert.Equal("The support request is complete.", Sync(app));
                app.Press("OK");
                Assert.Equal(held, File.ReadAllBytes(app.DbFile));
                // After the override its flag is cleared and no device is registered; the next
                // sync then ends as a normal one.
                Assert.False((bool)app.State.User("bob@example.com")["SupportRequestForOverridingDb"]);
                Assert.Empty(app.State.Devices);
                Assert.Equal("Sync successful.", Sync(app));
            }
        }
    }
}
