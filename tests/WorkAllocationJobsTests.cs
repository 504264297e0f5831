/*
 * Exercises work allocation through the app harness on data brought down by a sync. WorkAllocation
 * edits the server's visits, and optionally any other server state, before logging in and syncing,
 * so every test starts on the campaign list. Rows splits the screen dump into list rows, letting
 * tests check per-row content such as status images and buttons. The tests tap through campaigns,
 * periods, visits and outlets, comparing the visible texts in list order.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Enums;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Jobs from Home's work-allocation button on what a sync brought down: campaigns, periods, visits, visit search,
    /// outlet details and campaign briefs.
    /// </summary>
    public class WorkAllocationJobsTests
    {
        // Ann also has the kiosk visit, the grocers' visit accepted and a Spring Listings visit, so Week 2 of the
        // Winter Range Audit lists three visits; then she logs in, syncs and opens work allocation.
        static AppHarness WorkAllocation(Action<SyncServer.SyncState> change = null)
        {
            var app = new AppHarness();
            // The visit edits are made before the sync, so the downloaded data already carries
            // them.
            app.State.Visit(402)["UserAcceptedVisit"] = 1;
            foreach (var id in new[] { 404, 407 }) { app.State.Visit(id)["UserId"] = 11; app.State.Visit(id)["UserAcceptedVisit"] = 1; }
            // change runs after these edits, so a test can override them or alter anything else in
            // the server state.
            change?.Invoke(app.State);
            app.LogInAndSync();
            app.Tap("accessRecentInformationButton");
            Assert.Equal("WorkAllocationActivity", app.Activity);
            return app;
        }

        // Each list row's lines, in order.
        static string[] Rows(AppHarness app)
        {
            // Each row in the dump starts on a new, indented line with a bracketed index such as
            // [0]. Splitting there and dropping the text before the first row leaves one string
            // per row.
            return System.Text.RegularExpressions.Regex.Split(app.Screen, @"\n\s+\[\d+\] ").Skip(1).ToArray();
        }

        [Fact]
        public void CampaignsWithOpenVisitCounts_OpenTheirPeriods_ThenVisitsByPostcodeWithStatusAndStartButtons()
        {
            using (var app = WorkAllocation())
            {
                // The counts line up with the campaigns: All visits totals four, which is the one
                // Spring Listings visit plus the three Winter Range Audit visits.
                Assert.Equal(new[] { "All visits", "Spring Listings", "Winter Range Audit" }, app.Texts("textView_campaign"));
                Assert.Equal(new[] { "(4)", "(1)", "(3)" }, app.Texts("textView_count"));

                // Index 2 opens Winter Range Audit, the third campaign row.
                app.Tap("textView_campaign", 2);
                Assert.Equal("PeriodActivity", app.Activity);
                Assert.Equal(new[] { "No visit date set", "Week 2" }, app.Texts("textView_PeriodQtr"));
                Assert.Equal(new[] { "(3)", "(3)" }, app.Texts("textView_count"));

                // The grocers' visit was completed earlier and is not yet uploaded.
                SurveyResponseData.Insert(new SurveyResponse { SurveyId = 301, CallfileVisitId = 402, CreatedByUserId = 11, VisitDate = DateTime.Today,
                    VisitTimeIn = DateTime.Now, VisitTimeOut = DateTime.Now, ExitStatusId = (int)ExitStatusCodes.Completed });
                // Index 1 opens Week 2.
                app.Tap("textView_PeriodQtr", 1);
                Assert.Equal("VisitActivity", app.Activity);
                Assert.Equal(new[] { "Week 2" }, app.Texts("txtDetails"));
                Assert.Equal(new[] { "Station Kiosk", "Corner Stores Harbour St", "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));
                Assert.Equal(new[] { "DN3 1EF", "PW1 4AB", "PW2 7CD" }, app.Texts("textView_postcode"));
                // Inside a single campaign the campaign-column toggle is not offered.
                Assert.DoesNotContain("#button_showHideColumn", app.Screen);

                // Opening a question group starts the visit; back on the list it shows as in progress.
                app.Tap("btn_start_visit", 1);
                // Tapping the group description opens that group, and two Backs return to the
                // visit list.
                app.Tap("textView_description");
                app.Back();
                app.Back();
                Assert.Equal("VisitActivity", app.Activity);
                // The rows read new, then in progress for the visit started above, then completed
                // for the grocers' visit with the stored response. Only the completed row has no
                // start button.
                var rows = Rows(app);
                Assert.Contains("image VisitList_New", rows[0]);
                Assert.Contains("image VisitList_InProgress", rows[1]);
                Assert.Contains("image VisitList_Completed", rows[2]);
                Assert.Equal(new[] { true, true, false }, rows.Select(r => r.Contains("#btn_start_visit")));
            }
        }

        [Fact]
        public void VisitSearch_ByOutletIdNameAddressAndPostcode_AndTheCampaignColumnButton()
        {
            using (var app = WorkAllocation())
            {
                // Index 0 is All visits, and its first period holds the undated visits; the
                // grocers' outlet appears twice there for two different visits.
                app.Tap("textView_campaign", 0);
                app.Tap("textView_PeriodQtr", 0);
                Assert.Equal(new[] { "No visit date set" }, app.Texts("txtDetails"));
                Assert.Equal(new[] { "Station Kiosk", "Corner Stores Harbour St", "Green Grocers Mill Lane", "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));

                // Types the text into the search box, taps Search and returns the outlet names
                // that remain.
                string[] Search(string text) { app.Type("edit_outletSearch", text); app.Tap("button_Search"); return app.Texts("textView_outletName"); }
                // The cases pin the matching rules: an outlet id such as 503 matches in full but
                // 50 does not, and names, address words and postcodes match regardless of case. An
                // empty search restores all four rows.
                Assert.Equal(new[] { "Station Kiosk" }, Search("503"));
                Assert.Empty(Search("50"));
                Assert.Equal(new[] { "Green Grocers Mill Lane", "Green Grocers Mill Lane" }, Search("grocers"));
                Assert.Equal(new[] { "Corner Stores Harbour St" }, Search("Harbour House"));
                Assert.Equal(new[] { "Station Kiosk" }, Search("Dunmore"));
                Assert.Equal(new[] { "Corner Stores Harbour St" }, Search("pw1 4ab"));
                Assert.Empty(Search("O'Neil"));
                Assert.Equal(4, Search("").Length);

                // In All visits the toggle starts as Show campaign with no campaign names shown,
                // and each tap flips both the label and the column.
                Assert.Equal(new[] { "Show campaign" }, app.Texts("button_showHideColumn"));
                Assert.Empty(app.Texts("textView_campaignName"));
                app.Tap("button_showHideColumn");
                Assert.Equal(new[] { "Hide campaign" }, app.Texts("button_showHideColumn"));
                // The last row belongs to Spring Listings, so the campaign column tells apart the
                // two otherwise identical grocers' rows.
                Assert.Equal(new[] { "Winter Range Audit", "Winter Range Audit", "Winter Range Audit", "Spring Listings" }, app.Texts("textView_campaignName"));
                app.Tap("button_showHideColumn");
                Assert.Empty(app.Texts("textView_campaignName"));
            }
        }

        [Fact]
        public void OutletDetails_FromAVisitRow()
        {
            using (var app = WorkAllocation())
            {
                app.Tap("textView_campaign", 2);
                app.Tap("textView_PeriodQtr", 1);
                // The maps button on the second row opens the outlet details for Corner Stores.
                app.Tap("btn_maps", 1);
                Assert.Equal("OutletActivity", app.Activity);
                Assert.Equal(new[] { "Corner Stores Harbour St" }, app.Texts("txtDetails"));
                // Each detail field must hold exactly one text, compared in order with the
                // expected name, address, chain and reference lines.
                Assert.Equal(new[] { "Corner Stores Harbour St", "Unit 2 Harbour House 14 Harbour Street", "Portwick, Westshire", "PW1 4AB", "UK", "Chain: Corner Stores", "Chain ref: CS-0042", "Outlet ref: 501" },
                    new[] { "txtOutletName", "txtOutletAddressStreet", "txtOutletAddressTownCounty", "txtOutletCountryPostcode", "txtOutletCountryCode", "txtOutletChainName", "txtOutletChainDetails", "txtOutletDataRef" }
                        .Select(id => app.Texts(id).Single()));
                // btnBackToPrevious returns to the visit list.
                app.Tap("btnBackToPrevious");
                Assert.Equal("VisitActivity", app.Activity);
            }
        }

        [Fact]
        public void CampaignBrief_OpensInThePdfViewer_AndACampaignWithoutBriefHasNoButton()
        {
            // Clearing BriefPDF for campaign 103 before the sync leaves that campaign without a
            // brief.
            using (var app = WorkAllocation(state => state.Campaigns.Single(c => (int)c["Id"] == 103)["BriefPDF"] = null))
            {
                var rows = Rows(app);
                // Only the third row shows a brief button; the All visits row and the campaign
                // whose brief was cleared have none.
                Assert.Equal(new[] { false, false, true }, rows.Select(r => r.Contains("#btn_campaignBrief")));

                app.Tap("btn_campaignBrief");
                var brief = Path.Combine(app.Storage, "GlobalConnect", "CampaignMedia", "brief-101.pdf");
                // Device.Opened records which installed app received which intent, and here the
                // brief goes to the PDF viewer as a file URI into app storage.
                var (viewer, intent) = Device.Opened.Single();
                Assert.Equal(("pdf viewer", "application/pdf", "file:///" + brief), (viewer, intent.Type, intent.Data.ToString()));
                // The file in storage matches the brief shipped with the tests.
                Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "files", "brief-101.pdf")), File.ReadAllBytes(brief));

                // Without a PDF viewer on the device the app says so instead.
                app.Back();
                // With the viewer removed, the next tap shows a toast and opens nothing, so Opened
                // still holds only the first entry.
                Device.InstalledApps.Remove("pdf viewer");
                app.Tap("btn_campaignBrief");
                Assert.Single(Device.Opened);
                Assert.Equal("No PDF reader is available.", Device.Toasts.Last().Text);
            }
        }
    }
}
