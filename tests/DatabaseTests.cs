/*
 * Tests the SQLite database that DatabaseUpgrader builds from its scripts, and the repositories'
 * queries on it. NewDatabase makes a fresh file in a temporary folder, upgrades it twice so a
 * second run must succeed with nothing left to do, registers it with the settings and server
 * repositories, and clears the settings cache so ApplicationSettings.Current reads the new file.
 * One test checks the seeded servers and settings row, with and without the ELVOVIA_SYNC_URL
 * override. The other inserts a campaign, outlets and a call file, then checks the visit lists,
 * the replacement of the survey and the reading of responses for upload. Visit and Item build rows
 * with the fixed ids the assertions rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android.Repos.SQLite;
using Reach.ElvoVia.Android.Services;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Collections;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Enums;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// The database DatabaseUpgrader makes from the embedded scripts, and the repositories' SQL on it.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Upgrades a database file in a new temporary folder (twice: the second run must find nothing to do)
        /// and registers it for the repositories.
        /// </summary>
        private static SQLiteDatabase NewDatabase()
        {
            // Each WriteError call is formatted and kept, so a failed upgrade shows its errors in
            // the assert message.
            var errors = new List<string>();
            var logger = Fake.Of<ILogger>(new Dictionary<string, Func<object[], object>>
                { { "WriteError", a => { errors.Add(string.Format((string)a[0], (object[])a[1])); return null; } } });
            var path = Path.Combine(Directory.CreateTempSubdirectory("elvovia").FullName, "elvovia.db3");
            // The second upgrade runs only if the first succeeded; both must return true.
            Assert.True(new DatabaseUpgrader(logger).TryUpgrade(path) && new DatabaseUpgrader(logger).TryUpgrade(path), string.Join("\n", errors));
            var db = new SQLiteDatabase(path);
            Mvx.RegisterSingleton<ISqlDatabase>(db);
            Mvx.RegisterSingleton<IApplicationSettingsData>(new ApplicationSettingsData());
            Mvx.RegisterSingleton<IServerData>(new ServerData());
            ApplicationSettings.InvalidateCache();
            return db;
        }

        [Fact]
        public void SeedHasEveryServerAndTheSettingsRow_WithTheSyncUrlSettingWhenSet()
        {
            // The override is saved and restored in finally because the harness sets it for the
            // app tests.
            var saved = Environment.GetEnvironmentVariable("ELVOVIA_SYNC_URL");
            try
            {
                // Without the override, the servers appear in seed order with the URLs given by
                // the Servers enum's display descriptions, and the settings row points at Live.
                Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", null);
                using (var db = NewDatabase())
                {
                    var servers = new ServerData().GetServers();
                    Assert.Equal(new[] { "Dev", "Test", "Uat", "Live", "LocalDebug" }, servers.Select(s => s.Name));
                    Assert.Equal(Enum.GetValues(typeof(Servers)).Cast<Servers>().Select(s => s.GetDisplayDescription()), servers.Select(s => s.SyncUrl));
                    var settings = ApplicationSettings.Current;
                    Assert.Equal(("GCM_SENDER_ID_PLACEHOLDER", "Live", "https://sync.example/GcSyncServiceLite"),
                        (settings.GcmSenderId, settings.Server.Name, settings.Server.SyncUrl));
                    // UpdateServer changes the row's ServerId, read back here as 2.
                    new ApplicationSettingsData().UpdateServer(2);
                    Assert.Equal(2, new ApplicationSettingsData().GetApplicationSettings().ServerId);
                }

                // With the override set, a new database gives every server that URL.
                Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", "http://127.0.0.1:5099/GcSyncServiceLite");
                using (var db = NewDatabase())
                {
                    Assert.All(new ServerData().GetServers(), s => Assert.Equal("http://127.0.0.1:5099/GcSyncServiceLite", s.SyncUrl));
                    Assert.Equal("http://127.0.0.1:5099/GcSyncServiceLite", ApplicationSettings.Current.Server.SyncUrl);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELVOVIA_SYNC_URL", saved);
                // Clears the cache so no later ApplicationSettings.Current keeps this test's
                // server.
                ApplicationSettings.InvalidateCache();
            }
        }

        /// <summary>
        /// Every visit is in call file 30 for user 7 with the same start date; visits differ only
        /// in id, outlet and acceptance.
        /// </summary>
        private static CallfileVisit Visit(int id, int outletId, VisitAcceptanceStatus accepted)
        {
            return new CallfileVisit { Id = id, CallfileId = 30, OutletId = outletId, UserId = 7, UserAcceptedVisit = (int)accepted, StartDateTime = new DateTime(2024, 3, 1) };
        }

        /// <summary>
        /// Position equals id, so questions sort in id order.
        /// </summary>
        private static SurveyItem Item(int id, int? optionSetId = null)
        {
            return new SurveyItem { Id = id, SurveyId = 40, VariantText = "Question " + id, IsActive = true, Position = id, SurveyItemOptionSetId = optionSetId };
        }

        [Fact]
        public void RepositoriesListVisits_ReplaceTheSurvey_AndReadResponsesForUpload()
        {
            using (var db = NewDatabase())
            {
                db.Insert(new Campaign { Id = 10, FullName = "Spring", CampaignStatusId = (int)CampaignStatusCodes.Active, CompanyId = 3 });
                var outletData = new OutletData();
                // Outlet 20 has postcode AB1 and outlet 21 has AA9, which decides the list order
                // below.
                foreach (var (id, postcode) in new[] { (20, "AB1"), (21, "AA9") })
                {
                    outletData.Insert(new Outlet { Id = id, FullName = "Shop " + id, Chain = "Chain",
                        OutletAddress = new OutletAddress { Id = id, Town = "Leeds", Postcode1 = postcode, Postcode2 = postcode + "2CD" } });
                }
                var callfileData = new CallfileData(new SurveyData(outletData));
                var callfile = new Callfile { Id = 30, CampaignId = 10, CallfileStatusId = (int)CallfileStatusCodes.Active, PeriodName = "2024 Q1", SurveyId = 40,
                    CallfileVisitCollection = new CallfileVisitCollection { Visit(50, 20, VisitAcceptanceStatus.Accepted), Visit(51, 21, VisitAcceptanceStatus.Accepted), Visit(52, 20, VisitAcceptanceStatus.AwaitingDecision) },
                    Survey = new Survey { Id = 40, FullName = "Survey", IsActive = true, CampaignId = 10, SurveyItemCollection = new List<SurveyItem> { Item(60), Item(61) } } };
                Assert.True(callfileData.Insert(callfile) > 0);

                // The lists: accepted visits by postcode, those awaiting a decision, a search, and the counts.
                var visits = new VisitsViewModelData();
                // Here -1 matches every call file and campaign; accepted visits sort by postcode,
                // so 51 (AA9) comes before 50 (AB1), and 52, still awaiting a decision, is left
                // out.
                Assert.Equal(new[] { 51, 50 }, visits.GetViewModelsForUserCallfileAndCampaign(7, -1, -1, null, true, false).Select(v => v.CallfileVisitId));
                Assert.Equal(new[] { 52 }, visits.GetViewModelsForUserAndCampaign(7, 10, null, false).Select(v => v.CallfileVisitId));
                // The search "AB1 2" matches only outlet 20's postcode, so only visit 50 is
                // listed.
                Assert.Equal(new[] { 50 }, visits.GetViewModelsForUserCallfileAndCampaign(7, 30, 10, "AB1 2", true, false).Select(v => v.CallfileVisitId));
                // The campaign and period summaries each count the two accepted visits.
                var campaign = new CampaignVisitsViewModelData(visits).GetViewModelsForUser(7, true, false).Single();
                Assert.Equal(("Spring", 2), (campaign.CampaignName, campaign.VisitCount));
                var period = new PeriodVisitsViewModelData(visits).GetViewModelsForUserAndCampaign(7, -1, true, false).Single();
                Assert.Equal(("2024 Q1", 2), (period.PeriodName, period.VisitCount));

                // The call file again, without visit 52 and with a new survey: 60 goes inactive, 61 gets an option set.
                callfile.CallfileVisitCollection.RemoveAt(2);
                // Inserting the call file again replaces its survey: 60 is no longer listed, 61
                // gets option set 70, and 62 is added.
                callfile.Survey.SurveyItemCollection = new List<SurveyItem> { Item(61, 70), Item(62) };
                callfile.Survey.SurveyItemOptionSetCollection = new List<SurveyItemOptionSet> { new SurveyItemOptionSet { Id = 70, FullName = "Yes/No", IsActive = true,
                    SurveyItemOptionCollection = new List<SurveyItemOption> { new SurveyItemOption { Id = 81, VariantText = "No", IsActive = true, Position = 2 },
                        new SurveyItemOption { Id = 80, VariantText = "Yes", IsActive = true, Position = 1 } } } };
                Assert.True(callfileData.Insert(callfile) > 0);
                var survey = new SurveyData(outletData).GetSurveyByCallfileId(30);
                Assert.Equal(new[] { 61, 62 }, survey.SurveyItemCollection.Select(i => i.Id));
                // The options come back by Position, Yes (1) before No (2), although they were
                // given in reverse.
                Assert.Equal(new[] { "Yes", "No" }, survey.SurveyItemOptionSetCollection.First().SurveyItemOptionCollection.Select(o => o.VariantText));
                // With visit 52 gone from the call file, nothing is left awaiting a decision.
                Assert.Empty(visits.GetViewModelsForUserAndCampaign(7, 10, null, false));

                // A completed response with one answer is read back for upload; once synced, its visit leaves the lists.
                // Saving a new row gives back its Id, as saving an existing one does (an earlier row makes the Id differ from the row count).
                SurveyResponseData.Insert(new SurveyResponse { SurveyId = 40, CallfileVisitId = 999, CreatedByUserId = 8 });
                var response = new SurveyResponse { SurveyId = 40, CallfileVisitId = 50, CreatedByUserId = 7, ExitStatusId = (int)ExitStatusCodes.Completed, VisitDate = DateTime.Today };
                // The first response took Id 1, so this Save returns 2, which is the new row's Id.
                Assert.Equal(2, db.Save(response));
                // Stores option 80 as the answer to item 61 under the new response.
                SurveyItemResponseData.UpdateResponses(new[] { new SurveyItemResponse { SurveyItemId = 61, SurveyItemOptionId = 80, IsActive = true, PassedValidation = true } }, response.Id, 61, true, null);
                // Only user 7's completed response is read for upload; the response created by
                // user 8 is not.
                var upload = SurveyResponseData.GetResponsesForUpload(7).Single();
                Assert.Equal((response.Id, DateTime.Today, 80), (upload.Id, upload.VisitDate, upload.SurveyItemResponseCollection.Single().SurveyItemOptionId));
                upload.IsSyncedUpToWeb = true;
                SurveyResponseData.Update(upload);
                // Once marked synced, the response is no longer read for upload, and visit 50
                // drops out of the list and the campaign count.
                Assert.Empty(SurveyResponseData.GetResponsesForUpload(7));
                Assert.Equal(new[] { 51 }, visits.GetViewModelsForUserCallfileAndCampaign(7, -1, -1, null, true, false).Select(v => v.CallfileVisitId));
                Assert.Equal(1, new CampaignVisitsViewModelData(visits).GetViewModelsForUser(7, true, false).Single().VisitCount);
            }
        }
    }
}
