using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Microsoft.AspNetCore.Builder;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Sync;
using SyncServer;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// The core's RestApi and SyncManager against the sync server stand-in, hosted in-process on a free loopback port.
    /// </summary>
    public class SyncServerTests : IDisposable
    {
        private static readonly CancellationToken None = CancellationToken.None;
        private readonly WebApplication _Server;
        private readonly SyncState _State;
        private readonly ReachCredentialStore _Store = new ReachCredentialStore();
        private readonly RestApi _RestApi;
        private readonly SyncManager _SyncManager;

        public SyncServerTests()
        {
            Mvx.ClearAll();
            _Server = SyncServerHost.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            _State = SyncServerHost.State(_Server);
            Mvx.RegisterSingleton(new Server { Id = 1, Name = "Local", SyncUrl = SyncServerHost.SyncUrl(_Server) });
            Mvx.RegisterSingleton(Fake.Of<IEventLog>());
            Mvx.RegisterSingleton<IReachCredentialStore>(_Store);
            _RestApi = new RestApi(null, null, null);
            _SyncManager = new SyncManager(_RestApi, null);
        }

        public void Dispose()
        {
            _Server.StopAsync().Wait();
        }

        private int SignIn(string email, string password)
        {
            _Store.AddCredential(email, password, false);
            return (int)_State.User(email)["Id"];
        }

        [Fact]
        public async Task LoginWithTheRightAndAWrongPassword_ThenWithTheStoredHash()
        {
            var login = new LoginService(Fake.Of<IUserData>(), Fake.Of<IUserSettingsData>(), _RestApi, Fake.Of<IApplication>(),
                Fake.Of<INotificationData>(new() { ["GetNotificationsForUser"] = a => new List<Notification>() }), new SecureHasher());

            var refused = await login.Login(new UserLoginCredentials { Email = "ann@example.com", Password = "ann-pass2" }, None);
            Assert.Equal((LoginCodes.Unauthorised, null), (refused.Code, refused.User));

            var signedIn = await login.Login(new UserLoginCredentials { Email = "ann@example.com", Password = "ann-pass1" }, None);
            Assert.Equal(LoginCodes.Authorised, signedIn.Code);
            var ann = _State.User("ann@example.com");
            Assert.Equal(((int)ann["Id"], "s4lt-ann", "Field"), (signedIn.User.UserId, signedIn.User.Salt, signedIn.User.NameSurname));
            Assert.Equal(new SecureHasher().HashPassword("ann-pass1", signedIn.User.Salt), signedIn.User.PasswordHash);

            // The service's hash is now the credential, and the server takes it on a later call.
            bool isHashed;
            Assert.Equal(signedIn.User.PasswordHash, _Store.GetSyncCredential(null, out isHashed).Password);
            Assert.True(isHashed);
            var again = await _RestApi.Login(None);
            Assert.Equal((LoginCodes.Authorised, signedIn.User.UserId), (again.Item2, again.Item1.UserId));
        }

        [Fact]
        public async Task DownloadOfCallfilesCampaignsAndOutlets_SummariesThenItems()
        {
            var userId = SignIn("ann@example.com", "ann-pass1");
            const string since = "2026-01-01 00:00:00";

            var active = await _SyncManager.SyncDownSummary(since, false, None);
            var all = await _SyncManager.SyncDownSummary(since, true, None);
            Assert.Equal(SyncCodes.Successful, active.Code);
            Assert.NotEmpty(active.Data.CallFilesNeedingSync);
            Assert.True(all.Data.CallFilesNeedingSync.Count > active.Data.CallFilesNeedingSync.Count);
            Assert.Empty((await _SyncManager.SyncDownSummary(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), true, None)).Data.CallFilesNeedingSync);
            foreach (var summary in all.Data.CallFilesNeedingSync)
            {
                var callfile = (await _SyncManager.GetCallfile(summary.CallfileId, None)).Data;
                Assert.Equal(summary.CallfileId, callfile.Id);
                Assert.Equal(summary.NumberOfVisits, callfile.CallfileVisitCollection.Count);
                Assert.All(callfile.CallfileVisitCollection, v => Assert.Equal(userId, v.UserId));
                Assert.Equal((int)_State.Callfiles.First(c => (int)c["Id"] == callfile.Id)["SurveyId"], callfile.Survey.Id);
                Assert.NotEmpty(callfile.Survey.SurveyItemCollection);
            }

            var campaigns = await _SyncManager.GetSyncDownCampaignSummary(since, None);
            Assert.NotEmpty(campaigns.Data.SyncDownCampaigns);
            foreach (var summary in campaigns.Data.SyncDownCampaigns)
            {
                var campaign = (await _SyncManager.GetCampaign(summary.CampaignId, None)).Data;
                Assert.Equal(summary.CampaignId, campaign.Id);
                var brief = campaign.BriefPDF == null ? null : File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files", campaign.BriefPDF));
                Assert.Equal(brief, campaign.BriefContent?.ToArray());
            }

            var outlets = await _SyncManager.GetSyncDownOutletSummary(since, None);
            var visitedOutlets = _State.Callfiles.SelectMany(c => c["CallfileVisitCollection"]).Where(v => (int)v["UserId"] == userId).Select(v => (int)v["OutletId"]);
            Assert.Equal(visitedOutlets.Distinct().OrderBy(i => i), outlets.Data.SyncDownOutlets.Select(o => o.OutletId).OrderBy(i => i));
            foreach (var summary in outlets.Data.SyncDownOutlets)
            {
                var outlet = (await _SyncManager.GetOutlet(summary.OutletId, "7", None)).Data;
                Assert.Equal(summary.OutletId, outlet.Id);
                Assert.NotNull(outlet.OutletAddress.Town);
                Assert.All(outlet.OutletGroupCollection, g => Assert.Equal(7, g.CompanyId));
            }
        }

        [Fact]
        public async Task UploadOfASurveyResponseWithAPhoto()
        {
            var userId = SignIn("ann@example.com", "ann-pass1");
            var response = new SurveyResponse { SurveyId = 301, CallfileVisitId = 401, CreatedByUserId = userId, VisitDate = DateTime.Today, UserHostName = "device", UserLogonIdentity = "ann@example.com" };
            response.SurveyItemResponseCollection.Add(new SurveyItemResponse { SurveyItemId = 905, ResponseValue = 12m, SurveyItemTypeId = 5 });
            var photo = new Photo { ImageId = Guid.NewGuid().ToString(), NameOfFile = "shelf.jpg", Content = new byte[] { 0xFF, 0xD8, 1, 2, 0xFF, 0xD9 }, ContentType = "image/jpeg", CallfileVisitId = 401, RefId = 907 };

            Assert.True((await _SyncManager.SurveyResponsePost(response, None)).Data);
            Assert.True((await _SyncManager.PhotoPost(photo, None)).Data);
            // A response for a visit the server does not know is refused with a reason.
            Assert.Equal(SyncCodes.Failed, (await _SyncManager.SurveyResponsePost(new SurveyResponse { CallfileVisitId = 999, UserHostName = "", UserLogonIdentity = "" }, None)).Code);

            var stored = Assert.Single(_State.SurveyResponses);
            Assert.Equal((401, userId, 905, 12m), ((int)stored["CallfileVisitId"], (int)stored["CreatedByUserId"],
                (int)stored["SurveyItemResponseCollection"][0]["SurveyItemId"], (decimal)stored["SurveyItemResponseCollection"][0]["ResponseValue"]));
            var storedPhoto = Assert.Single(_State.Photos);
            Assert.Equal((photo.ImageId, 401), ((string)storedPhoto["ImageId"], (int)storedPhoto["CallfileVisitId"]));
            Assert.Equal(photo.Content, Convert.FromBase64String((string)storedPhoto["Content"]));
        }

        [Fact]
        public async Task AcceptAndDeclineOfVisits()
        {
            var userId = SignIn("ann@example.com", "ann-pass1");
            var campaigns = (await _SyncManager.GetCampaignsWithUnassignedVisits(None)).Data;
            Assert.NotEmpty(campaigns);
            var campaignId = campaigns.Last().Id;
            var offered = (await _SyncManager.GetUnassignedVisits(campaignId, "", None)).Data;
            Assert.True(offered.Count > 1);
            Assert.All(offered, v => Assert.Equal((0, false), (v.UserId, v.IsDeleted)));
            var kiosk = Assert.Single((await _SyncManager.GetUnassignedVisits(campaignId, "kiosk", None)).Data);

            Assert.True((await _SyncManager.AcceptVisit(kiosk.Id, None)).Data);
            Assert.Equal((userId, 1), ((int)_State.Visit(kiosk.Id)["UserId"], (int)_State.Visit(kiosk.Id)["UserAcceptedVisit"]));
            Assert.Contains((userId, kiosk.Id), _State.Accepted);
            // The second accept of the same visit gets 204.
            var second = await _SyncManager.AcceptVisit(kiosk.Id, None);
            Assert.Equal((SyncCodes.Successful, false), (second.Code, second.Data));

            var other = offered.First(v => v.Id != kiosk.Id);
            Assert.True((await _SyncManager.DeclineVisit(other.Id, None)).Data);
            Assert.Contains((userId, other.Id), _State.Declined);
            Assert.Equal(0, (int)_State.Visit(other.Id)["UserId"]);
            Assert.Empty((await _SyncManager.GetUnassignedVisits(campaignId, "", None)).Data);
        }

        [Fact]
        public async Task SupportRequest_UploadOfApplicationFilesAndOverridingTheDatabaseClearTheFlags()
        {
            var userId = SignIn("bob@example.com", "bob-pass2");
            var before = (await _RestApi.Login(None)).Item1;
            Assert.True(before.SupportRequestForDbAndLogs && before.SupportRequestForOverridingDb);

            var files = new ApplicationFiles { UserId = userId, DbContent = Convert.ToBase64String(new byte[] { 1, 2, 3 }),
                LogFiles = new List<ApplicationLogFile> { new ApplicationLogFile { Name = "log.txt", Content = "started" } } };
            Assert.Equal(SyncCodes.SupportWorkCompleted, (await _SyncManager.ApplicationFilesPost(files, None)).Code);
            Assert.Equal("log.txt", (string)Assert.Single(_State.ApplicationFiles)["LogFiles"][0]["Name"]);
            Assert.False((bool)_State.User("bob@example.com")["SupportRequestForDbAndLogs"]);

            var database = await _SyncManager.GetDatabaseToOverrideCurrent(userId, None);
            Assert.Equal((SyncCodes.SupportWorkCompleted, files.DbContent), (database.Code, database.Data.DbContent));
            var flagged = await _SyncManager.FlagSupportTaskAsComplete(DeviceSupportType.OverrideDbOnSync, None);
            Assert.Equal((SyncCodes.SupportWorkCompleted, true), (flagged.Code, flagged.Data));
            // Once served, the request is gone: the next flag gets 204 and the login shows no request.
            Assert.False((await _SyncManager.FlagSupportTaskAsComplete(DeviceSupportType.OverrideDbOnSync, None)).Data);
            var after = (await _RestApi.Login(None)).Item1;
            Assert.False(after.SupportRequestForDbAndLogs || after.SupportRequestForOverridingDb);
        }
    }
}
