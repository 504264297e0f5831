/*
 * Drives the app's accept-visits screens end to end through AppHarness against an in-memory
 * SyncState, checking both what the screens show and what the server recorded. Each test starts
 * from OnAcceptVisits, which may first change the server data, logs in and syncs through to the
 * campaign list. Helpers then open a campaign's visits (only possible once its brief has been
 * opened), load unassigned visits or read the work allocation. A server call can be held with Hold
 * until the returned gate is set, or made to fail by a Received handler that throws, to reach the
 * cancel and error paths. State.Accepted and State.Declined show what AcceptVisit and DeclineVisit
 * recorded.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using SyncServer;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Accept visits from Home's accept-visits button (a sync runs first), through the app on the device, against the
    /// sync server replacement.
    /// </summary>
    public class AcceptVisitsJobsTests
    {
        // Logs in (declining the first-login sync prompt), changes the server's data, taps Home's accept-visits button
        // and waits through the sync that runs first, to the campaigns with visits awaiting acceptance.
        static AppHarness OnAcceptVisits(Action<SyncState> serverData = null)
        {
            var app = new AppHarness();
            // The data is changed before login and before the sync that the accept-visits tap
            // starts, so that sync already downloads the change.
            serverData?.Invoke(app.State);
            AppHarness.WaitFor(() => app.Activity == "LoginView");
            app.LogIn();
            app.Press("Cancel");
            app.Tap("acceptFlexVisitsButton");
            Shows(app, "\"Sync successful.\"");
            app.Press("OK");
            Assert.Equal("AcceptVisitsCampaignActivity", app.Activity);
            return app;
        }

        /// <summary>
        /// Waits until the screen dump holds the text; the callers pass dialog messages in double
        /// quotes and buttons in brackets, such as "[OK]".
        /// </summary>
        static void Shows(AppHarness app, string text) => AppHarness.WaitFor(() => app.Screen.Contains(text));

        /// <summary>
        /// User 11 is the signed-in user, as the pairs asserted in Accepted and Declined show.
        /// UserAcceptedVisit 0 is SyncState's awaiting-decision value, so AcceptVisit and
        /// DeclineVisit treat the visit as offered to this user rather than unassigned.
        /// </summary>
        static void Offer(SyncState state, int visitId) { state.Visit(visitId)["UserId"] = 11; state.Visit(visitId)["UserAcceptedVisit"] = 0; }

        // Each visit row's choice: A(ccept), D(ecline) or - (none).
        static string Choices(AppHarness app)
        {
            // Only the screen lines for radio buttons; each row gives two lines, accept first,
            // then decline.
            var radios = app.Screen.Split('\n').Where(l => l.Contains("#radioButton_")).ToList();
            return string.Concat(Enumerable.Range(0, radios.Count / 2).Select(i => radios[2 * i].Contains("[x]") ? 'A' : radios[2 * i + 1].Contains("[x]") ? 'D' : '-'));
        }

        // Opens the campaign's brief in the PDF viewer, comes back and opens the campaign's visits.
        static void OpenVisits(AppHarness app, int row)
        {
            // The count taken before the tap makes the wait below end only on a new entry from
            // this brief, not on a brief opened earlier.
            var opened = Device.Opened.Count;
            app.Tap("CompoundCampaignBriefButton", row);
            AppHarness.WaitFor(() => Device.Opened.Count > opened);
            // Back returns to the campaign list, where tapping the campaign's name now opens its
            // visits instead of the "open the campaign brief first" toast.
            app.Back();
            app.Tap("CompoundVisitCampaignName", row);
            Assert.Equal("AcceptVisitsVisitActivity", app.Activity);
        }

        static void GetUnassigned(AppHarness app, string filter)
        {
            app.Tap("VisitSearch_GetUnassignedButton");
            app.Type("GetUnassignedVisitsPopup_AssignmentNameFilter", filter);
            app.Tap("GetUnassignedVisitsPopup_FilterButton");
        }

        /// <summary>
        /// Reads the outlet names of the first period of the first campaign in the work allocation
        /// screens.
        /// </summary>
        static string[] WorkAllocationVisits(AppHarness app)
        {
            app.Tap("accessRecentInformationButton");
            app.Pick("WorkAllocationCampaignListView", 0);
            app.Pick("list_Periods", 0);
            return app.Texts("textView_outletName");
        }

        [Fact]
        public void Campaigns_AwaitingAcceptance_TheBriefMustBeOpenedBeforeTheVisits_AndACampaignIsDeclined()
        {
            using (var app = OnAcceptVisits())
            {
                // The campaign has one visit awaiting this user's acceptance, shown as the count
                // "(1)".
                Assert.Equal(new[] { "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));
                Assert.Equal(new[] { "(1)" }, app.Texts("CompoundVisitsCount"));

                // Tapping the name before the brief has been opened only shows a toast, and the
                // activity stays the same.
                app.Tap("CompoundVisitCampaignName");
                Assert.Equal("Please open the campaign brief first.", Device.Toasts.Last().Text);
                Assert.Equal("AcceptVisitsCampaignActivity", app.Activity);
                OpenVisits(app, 0);
                Assert.EndsWith("/GlobalConnect/CampaignMedia/brief-101.pdf", Device.Opened.Last().Intent.Data.ToString());
                Assert.Equal(new[] { "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));

                app.Back();
                app.Tap("CompoundVisitCampaignAcceptDeclineButton");
                Assert.Contains("\"Decline all unassigned visits for this campaign?\" [Yes] [No]", app.Screen);
                app.Press("Yes");
                // After the decline, the campaign stays listed but loses its decline button.
                Assert.Equal(new[] { "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));
                Assert.DoesNotContain("#CompoundVisitCampaignAcceptDeclineButton", app.Screen);
            }
        }

        [Fact]
        public void CampaignsWithUnassignedVisits_LoadFromTheServer_CancelStopsTheLoad_ADeclinedOneStaysAway()
        {
            using (var app = OnAcceptVisits())
            {
                // The request is held on the server until gate.Set, so the cancel below happens
                // while the load is still running.
                var gate = app.Hold("CampaignsWithUnassignedVisits");
                Device.Click("viewCampaignsWithUnassignedVisitsButton");
                Assert.Contains("#WorkInProgressTitleTextView \"Getting campaigns with unassigned visits...\"", app.Screen);
                app.Tap("WorkInProgressCancelButton");
                Shows(app, "\"Getting campaigns with unassigned visits was cancelled.\"");
                app.Press("OK");
                gate.Set();
                // Releasing the held request after the cancel must not add the server's campaigns
                // to the list.
                Assert.Equal(new[] { "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));

                app.Tap("viewCampaignsWithUnassignedVisitsButton");
                Shows(app, "\"The campaigns with unassigned visits have been loaded.\"");
                app.Press("OK");
                // Spring Listings is listed only for its unassigned visits, so its count of visits
                // awaiting acceptance is "(0)".
                Assert.Equal(new[] { "Spring Listings", "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));
                Assert.Equal(new[] { "(0)", "(1)" }, app.Texts("CompoundVisitsCount"));
                Assert.DoesNotContain("#viewCampaignsWithUnassignedVisitsButton", app.Screen);

                app.Tap("CompoundVisitCampaignAcceptDeclineButton", 0);
                app.Press("Yes");
                Assert.Equal(new[] { "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));

                // Next time round, the declined campaign is not offered again.
                app.Back();
                app.Tap("acceptFlexVisitsButton");
                Shows(app, "\"Sync successful.\"");
                app.Press("OK");
                app.Tap("viewCampaignsWithUnassignedVisitsButton");
                Shows(app, "[OK]");
                app.Press("OK");
                // SyncState's Unassigned leaves out visits in its Declined set for this user, and
                // CampaignsWithUnassignedVisits is built from Unassigned, so the declined campaign
                // no longer appears.
                Assert.Equal(new[] { "Winter Range Audit" }, app.Texts("CompoundVisitCampaignName"));
            }
        }

        [Fact]
        public void CampaignVisits_AcceptOrDeclineEach_AcceptAll_DeclineAll_Search()
        {
            using (var app = OnAcceptVisits(state => Offer(state, 404)))
            {
                OpenVisits(app, 0);
                Assert.Equal(new[] { "Station Kiosk", "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));
                // Station Kiosk is visit 404, offered by Offer, and Green Grocers Mill Lane is
                // visit 402; neither has a choice yet.
                Assert.Equal("--", Choices(app));
                app.Tap("radioButton_accept", 0);
                app.Tap("radioButton_decline", 1);
                Assert.Equal("AD", Choices(app));
                app.Tap("VisitSearch_DeclineAllButton");
                Assert.Equal("DD", Choices(app));
                app.Tap("VisitSearch_AcceptAllButton");
                Assert.Equal("AA", Choices(app));

                // Search narrows the rows; "all" then acts on the rows shown only.
                app.Type("VisitSearch_VisitListSearchTextBox", "mill");
                app.Tap("VisitSearch_VisitListSearchButton");
                Assert.Equal(new[] { "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));
                app.Tap("VisitSearch_DeclineAllButton");
                app.Type("VisitSearch_VisitListSearchTextBox", "");
                app.Tap("VisitSearch_VisitListSearchButton");
                // With only Mill Lane shown, decline all changed that row alone, so Station Kiosk
                // keeps its accept.
                Assert.Equal("AD", Choices(app));

                // Confirming while a search hides a row still sends that row's choice.
                app.Type("VisitSearch_VisitListSearchTextBox", "mill");
                app.Tap("VisitSearch_VisitListSearchButton");
                app.Tap("VisitSearch_ConfirmSelectionButton");
                Shows(app, "\"1 visits sent, 0 failed.\" [OK]");
                Assert.Equal(new[] { (11, 404) }, app.State.Accepted);
                // Both choices reach the server: 404 accepted and 402 declined, even though the
                // search hid Station Kiosk at confirm time.
                Assert.Equal(new[] { (11, 402) }, app.State.Declined);
            }
        }

        [Fact]
        public void UnassignedVisits_WithAFilter_TheVisitsAndTheirOutletsComeFromTheServer()
        {
            using (var app = OnAcceptVisits())
            {
                // A failed load of the campaigns, then a failed download of a brief, say so and go home.
                foreach (var failing in new[] { "CampaignsWithUnassignedVisits", "Campaigns" })
                {
                    // Serve calls Received first, so throwing here fails only the named request
                    // and leaves the others working.
                    app.State.Received = r => { if (r == failing) throw new InvalidOperationException(); };
                    app.Tap("viewCampaignsWithUnassignedVisitsButton");
                    // The campaigns load succeeds here, and the Campaigns request the brief button
                    // makes is the one that fails.
                    if (failing == "Campaigns")
                    {
                        Shows(app, "[OK]");
                        app.Press("OK");
                        app.Tap("CompoundCampaignBriefButton", 0);
                    }
                    Shows(app, "\"The visits could not be updated. Please try again later.\" [OK]");
                    // After the failed brief download, no work-in-progress view is left behind.
                    if (failing == "Campaigns") Assert.DoesNotContain("#WorkInProgress", app.Screen);
                    app.State.Received = null;
                    app.Press("OK");
                    // A fresh sync after each failure brings the app back to the campaign list for
                    // the next round.
                    app.Tap("acceptFlexVisitsButton");
                    Shows(app, "\"Sync successful.\"");
                    app.Press("OK");
                }

                app.Tap("viewCampaignsWithUnassignedVisitsButton");
                Shows(app, "[OK]");
                app.Press("OK");
                app.Tap("CompoundVisitCampaignName", 0);
                Assert.Equal("Please open the campaign brief first.", Device.Toasts.Last().Text);
                OpenVisits(app, 0);
                Assert.EndsWith("/brief-103.pdf", Device.Opened.Last().Intent.Data.ToString());
                // The campaign has no visits for this user until unassigned visits are fetched.
                Assert.Empty(app.Texts("textView_outletName"));

                GetUnassigned(app, "Nowhere");
                Shows(app, "\"There are no unassigned visits.\" [OK]");
                app.Press("OK");
                app.Type("GetUnassignedVisitsPopup_AssignmentNameFilter", "Dunmore");
                app.Tap("GetUnassignedVisitsPopup_FilterButton");
                Shows(app, "\"There are 1 unassigned visits. Get them now?\" [Yes] [No]");

                // Cancelled while the outlet is fetched: the load stops and nothing is added.
                var gate = app.Hold("Outlets");
                app.Press("Yes");
                app.Tap("WorkInProgressCancelButton");
                Shows(app, "\"Getting the unassigned visits was stopped.\" [OK]");
                app.Press("OK");
                gate.Set();
                // The pause and Idle let the released reply reach the app, so the asserts check
                // that it added nothing and opened no dialog.
                Thread.Sleep(500);
                AppHarness.Idle();
                Assert.DoesNotContain("Dialog:", app.Screen);
                Assert.Empty(app.Texts("textView_outletName"));

                GetUnassigned(app, "Dunmore");
                Shows(app, "\"There are 1 unassigned visits. Get them now?\" [Yes] [No]");
                app.Press("Yes");
                Shows(app, "\"The unassigned visits have been loaded.\" [OK]");
                app.Press("OK");
                Assert.Empty(Device.Dialogs);
                Assert.Equal(new[] { "Station Kiosk" }, app.Texts("textView_outletName"));
            }
        }

        [Fact]
        public void Confirm_SendsAcceptsAndDeclines_AcceptedJoinWorkAllocation_TakenCountsAsFailed_ThenOffersASync()
        {
            using (var app = OnAcceptVisits(state => Offer(state, 403)))
            {
                OpenVisits(app, 0);
                GetUnassigned(app, "");
                Shows(app, "[Yes] [No]");
                app.Press("Yes");
                Shows(app, "\"The unassigned visits have been loaded.\" [OK]");
                app.Press("OK");
                Assert.Equal(new[] { "Station Kiosk", "Corner Stores Harbour St", "Green Grocers Mill Lane" }, app.Texts("textView_outletName"));

                // Visit 404 (Station Kiosk) is handed to user 12 after the app has loaded it.
                // AcceptVisit then answers null, because the visit is neither unassigned nor this
                // user's, so the app counts it as failed.
                app.State.Visit(404)["UserId"] = 12;
                app.Tap("radioButton_accept", 0);
                app.Tap("radioButton_decline", 1);
                app.Tap("radioButton_accept", 2);
                // Holding DeclineVisit keeps the confirmation running, so its progress text can be
                // read.
                var gate = app.Hold("DeclineVisit");
                Device.Click("VisitSearch_ConfirmSelectionButton");
                Shows(app, "\"Confirming visit 3 of 3...\"");
                gate.Set();
                Shows(app, "\"1 visits sent, 1 failed." + Environment.NewLine + Environment.NewLine + "Sync now?\" [Yes] [No]");
                Assert.Equal(new[] { (11, 402) }, app.State.Accepted);
                Assert.Equal(new[] { (11, 403) }, app.State.Declined);
                // The failed accept left the server's visit with user 12.
                Assert.Equal(12, (int)app.State.Visit(404)["UserId"]);

                app.Press("Yes");
                Assert.Equal("SyncView", app.Activity);
                Shows(app, "\"Sync successful.\"");
                app.Press("OK");
                Assert.Equal(new[] { "Corner Stores Harbour St", "Green Grocers Mill Lane" }, WorkAllocationVisits(app));
            }
        }

        [Fact]
        public void Confirm_AfterViewingAnOutlet_WithoutUnassignedVisits_RunsOnce_GoesHome_AndTheAcceptedVisitIsWorkWithoutASync()
        {
            using (var app = OnAcceptVisits())
            {
                OpenVisits(app, 0);
                app.Tap("btn_maps");
                Assert.Equal("OutletActivity", app.Activity);
                app.Back();
                app.Tap("radioButton_accept");
                app.Tap("VisitSearch_ConfirmSelectionButton");
                Shows(app, "\"1 visits sent, 0 failed.\" [OK]");
                // Exactly one work-in-progress title means the confirmation ran once.
                Assert.Single(app.Texts("WorkInProgressTitleTextView"));
                app.Press("OK");
                Assert.Equal("HomeView", app.Activity);
                // SyncState adds a history only on a Devices call, so a single entry means no sync
                // reached the server after the sync made by OnAcceptVisits.
                Assert.Single(app.State.SyncHistories);
                Assert.Equal(new[] { "Corner Stores Harbour St", "Green Grocers Mill Lane" }, WorkAllocationVisits(app));
            }
        }
    }
}
