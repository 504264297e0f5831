/*
 * UI tests of one visit's survey screens, each opened by OpenVisit at the group overview and
 * driven through taps, typed text and spinner picks. Rendered questions have no ids, so All walks
 * the view tree depth first and Nth takes the n-th enabled view of a type. Type, Pick and TapIcon
 * act on the view and then idle, so the next assertion sees the result. Groups and Shows read the
 * harness's text dump of the screen, and Toasts reads the device's toast history. Stored answers
 * are checked through SurveyItemResponseData for survey 301 and visit 401. AnswerShelf answers the
 * first group in full, which several tests need before Extras or completion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Data.Repos;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Jobs from a visit's start button on survey 301 (groups On the shelf, Details, Extras): the group overview,
    /// answering and moving through each question type, routing/hiding/mapping/dates, photos, complete and exit.
    /// </summary>
    public class SurveyJobsTests
    {
        // Ann logs in, syncs, and starts her Week 2 visit to Corner Stores (outlet 501, chain 41, outlet group 601).
        static AppHarness OpenVisit()
        {
            var app = new AppHarness();
            // The tests' app processes share statics; on the device each process starts with this cache empty.
            OutletGroupMapData.OutletGroupMaps = null;
            app.LogInAndSync();
            app.Tap("accessRecentInformationButton");
            app.Tap("Winter Range Audit");
            app.Tap("Week 2");
            app.Tap("btn_start_visit");
            // Starting the visit must land on the group overview; every test relies on beginning
            // there.
            Assert.Equal("SurveyQuestionGroupActivity", app.Activity);
            return app;
        }

        // The rendered questions' views have no ids: the n-th enabled view of a type on screen.
        static T Nth<T>(int index = 0) where T : View
            => Device.Run(() => All(Device.CurrentActivity.FindViewById(0x1020002)).OfType<T>().Where(v => v.Enabled).ElementAt(index));
        /// <summary>
        /// Yields the view itself and then each child's subtree in child order, so indexes follow
        /// the tree's layout order.
        /// </summary>
        static IEnumerable<View> All(View v) => new[] { v }.Concat(v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => All(g.GetChildAt(i))) : new View[0]);
        static void Type(string text, int box = 0) { Device.Type(Nth<EditText>(box), text); AppHarness.Idle(); }
        static void Pick(int position) { Device.Pick(Nth<Spinner>(), position); AppHarness.Idle(); }
        static void TapIcon(int index) { Device.Click(Nth<ImageButton>(index)); AppHarness.Idle(); }
        /// <summary>
        /// Joins the last n toasts oldest first: Toasts(2) gives "earlier | latest". Toasts() alone
        /// is the most recent one.
        /// </summary>
        static string Toasts(int last = 1) => string.Join(" | ", Device.Toasts.Skip(Device.Toasts.Count - last).Select(t => t.Text));
        /// <summary>
        /// Matches the whole quoted text in the dump, so a longer label that merely contains the
        /// text does not count.
        /// </summary>
        static bool Shows(AppHarness app, string text) => app.Screen.Contains("\"" + text + "\"");
        /// <summary>
        /// Each dump line with a "#textView_" id gives the text between its first pair of quotes.
        /// The result lists each group's name, answered count and mandatory count in screen order.
        /// </summary>
        static string Groups(AppHarness app) => string.Join(" | ", app.Screen.Split('\n').Where(l => l.Contains("#textView_")).Select(l => l.Split('"')[1]));

        /// <summary>
        /// The first Next passes the intro screen. The answers then go to Yes/No, tick boxes,
        /// spinner position 1 (stored as Alpha) and the number 12. The numeric list is left empty,
        /// and the last Next returns to the overview.
        /// </summary>
        static void AnswerShelf(AppHarness app)
        {
            app.Tap("On the shelf");
            app.Tap("Next");
            app.Check("Yes", true); app.Tap("Next");
            app.Check("Alpha", true); app.Tap("Next");
            Pick(1); app.Tap("Next");
            Type("12"); app.Tap("Next");
            app.Tap("Next");
            Assert.Equal("SurveyQuestionGroupActivity", app.Activity);
        }

        [Fact]
        public void GroupOverview_CountsAnsweredAndMandatoryQuestions_ALockedGroupRefusesEntryUntilItsTriggerIsAnswered()
        {
            using (var app = OpenVisit())
            {
                Assert.Equal("On the shelf | 0 of 6 questions answered | 0 of 4 mandatory questions answered | Details | 0 of 4 questions answered | 0 of 2 mandatory questions answered"
                    + " | Extras | 0 of 2 questions answered | 0 of 0 mandatory questions answered", Groups(app));
                // Extras' outlet map can be hidden by the best-selling brand, asked in another group and not yet answered.
                app.Tap("Extras");
                Assert.Equal("SurveyQuestionGroupActivity", app.Activity);
                // The refusal leaves the overview open and explains itself only in a toast.
                Assert.Equal("You cannot change question group while routing or proximity rules prevent it.", Toasts());

                AnswerShelf(app);
                // The empty numeric list counts as answered here, whereas an out-of-range value in
                // it does not (see the next test).
                Assert.StartsWith("On the shelf | 6 of 6 questions answered | 4 of 4 mandatory questions answered | Details", Groups(app));
                app.Tap("Extras");
                Assert.True(Shows(app, "Outlet map"));
            }
        }

        [Fact]
        public void ShelfQuestions_NextValidatesAndSaves_PreviousSavesUnvalidated_StartGoesBackToTheGroups()
        {
            using (var app = OpenVisit())
            {
                app.Tap("On the shelf");
                Assert.True(Shows(app, "Check the chilled shelf first."));
                // The first Next passes the intro; the second, on an unanswered Yes/No, stays put
                // and raises two toasts.
                app.Tap("Next");
                app.Tap("Next");
                Assert.True(Shows(app, "Is the range on the shelf?"));
                Assert.Equal("Answer every option. | The answer is not valid.", Toasts(2));
                app.Check("Yes", true); app.Tap("Next");

                // Mandatory tick boxes get "Not Applicable", which disables the others and is saved as the answer.
                app.Tap("Next");
                Assert.Equal("The answer is not valid.", Toasts());
                app.Check("Alpha", true); app.Check("Not Applicable", true);
                // Checking "Not Applicable" disables the other boxes, so Alpha is no longer
                // enabled.
                Assert.False(Device.Find("Alpha").Enabled);
                app.Tap("Next");

                app.Tap("Next");
                Assert.Equal("Answer the required options. | The answer is not valid.", Toasts(2));
                Pick(1); app.Tap("Next");

                // Each rejected value leaves the question open with its own field error under the
                // box.
                foreach (var (typed, error) in new[] { ("3.5", "Enter a whole number."), ("51", "The value must not be more than 50."), ("x", "Enter a number.") })
                {
                    Type(typed); app.Tap("Next");
                    Assert.Contains("error \"" + error + "\"", app.Screen);
                }
                Type("12"); app.Tap("Next");

                // Numeric list: one box per option; Previous keeps what was typed without validating it.
                Assert.True(Shows(app, "Units by position") && Shows(app, "Front facings") && Shows(app, "Back stock"));
                Type("1000", 1); app.Tap("Next");
                Assert.Contains("error \"The value must not be more than 999.\"", app.Screen);
                app.Tap("Previous");
                // Previous goes back to the single number and shows the saved 12; Next then shows
                // the rejected 1000 still in place.
                Assert.Equal("12", Nth<EditText>().Text);
                app.Tap("Next");
                Assert.Equal("1000", Nth<EditText>(1).Text);
                app.Tap("Start");
                // Only 5 of 6 count because the numeric list holds a value that failed validation,
                // yet all four mandatory ones are met.
                Assert.StartsWith("On the shelf | 5 of 6 questions answered | 4 of 4 mandatory questions answered", Groups(app));

                var answers = SurveyItemResponseData.GetSurveyItemResponsesForSurvey(301, 401);
                // The "Not Applicable" answer on item 903 is stored with option id -1, inactive,
                // and marked as passing validation.
                Assert.Equal((-1, false, true), answers.Where(r => r.SurveyItemId == 903).Select(r => (r.SurveyItemOptionId, r.IsActive, r.PassedValidation)).Single());
                Assert.Equal(("Alpha", 12m), (answers.Single(r => r.SurveyItemId == 904).ResponseText, answers.Single(r => r.SurveyItemId == 905).ResponseValue));
                // Every numeric-list row is stored with PassedValidation false, which shows
                // Previous saved without validating.
                Assert.All(answers.Where(r => r.SurveyItemId == 906), r => Assert.False(r.PassedValidation));
            }
        }

        [Fact]
        public void DetailsQuestions_TextMultiLineDateAndTableOfSubjects()
        {
            using (var app = OpenVisit())
            {
                app.Tap("Details");
                Type("Sam");
                // A photo is attached before Next because this question also needs one (see the
                // photo test).
                TapIcon(0); app.Tap("Take photo"); app.Tap("Close");
                app.Tap("Next");

                Assert.True(Shows(app, "Notes for the account manager"));
                Type("Shelf tidy\nPrices checked"); app.Tap("Next");

                // Date picker date, today by default, between 01/01/2026 and 31/12/2027; typed dates are normalised.
                Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), Nth<EditText>().Text);
                // The second case shows a two-digit year is read as falling after the upper bound
                // rather than being refused for its format.
                foreach (var (typed, error) in new[] { ("31-01-2027", "Enter the date in the format dd/mm/yyyy."), ("1/2/28", "The date must not be later than 31/12/2027."),
                    ("31/12/2025", "The date must not be earlier than 01/01/2026.") })
                {
                    Type(typed); app.Tap("Next");
                    Assert.Contains("error \"" + error + "\"", app.Screen);
                }
                app.Tap("Select date");
                // The picker's month argument is zero-based, so 5 appears as month 06 in the box.
                Device.Run(() => { ((DatePickerDialog)Device.Dialogs.Single()).UpdateDate(2027, 5, 30); return 0; });
                app.Press("OK");
                Assert.Equal("30/06/2027", Nth<EditText>().Text);
                // A culture whose date separator is not a slash takes the picked date too.
                var culture = CultureInfo.DefaultThreadCurrentCulture;
                // DefaultThreadCurrentCulture is process-wide, so the finally block restores it
                // for the other tests even if an assertion fails.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("ar-SA");
                try
                {
                    app.Tap("Select date");
                    Device.Run(() => { ((DatePickerDialog)Device.Dialogs.Single()).UpdateDate(2027, 6, 1); return 0; });
                    app.Press("OK");
                    Assert.Equal(new DateTime(2027, 7, 1).ToString("dd/MM/yyyy", CultureInfo.DefaultThreadCurrentCulture), Nth<EditText>().Text);
                }
                finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
                // The typed short date replaces the picked one and is stored zero-padded with a
                // four-digit year.
                Type("1/2/27"); app.Tap("Next");

                // Table: each subject in turn answers the child questions; all subjects must be answered at the end.
                Assert.True(Shows(app, "Per product") && Shows(app, "Facings"));
                // Spinner position 1 picks subject 1012, and position 0 later picks 1011, as the
                // stored rows below show.
                Pick(1);
                Type("21"); app.Tap("Next");
                Assert.Contains("error \"The value must not be more than 20.\"", app.Screen);
                Type("2"); app.Tap("Next");
                app.Tap("Next");
                Assert.Equal("Answer every option. | The answer is not valid.", Toasts(2));
                app.Check("No", true); app.Tap("Next");
                // Answering only one subject is refused at the end, so the other subject must be
                // picked and answered in turn.
                Assert.Equal("All options must be answered. | The answer is not valid.", Toasts(2));
                Pick(0);
                Type("3"); app.Tap("Next");
                app.Check("Yes", true); app.Tap("Next");
                // After the second subject, the table comes back showing the first subject's 2,
                // and two more Nexts leave it.
                Assert.Equal("2", Nth<EditText>().Text);
                app.Tap("Next"); app.Tap("Next");
                Assert.Equal("SurveyQuestionGroupActivity", app.Activity);
                Assert.Contains("Details | 4 of 4 questions answered | 2 of 2 mandatory questions answered", Groups(app));

                var answers = SurveyItemResponseData.GetSurveyItemResponsesForSurvey(301, 401);
                Assert.Equal(new[] { "Sam", "Shelf tidy\nPrices checked", "01/02/2027" }, new[] { 907, 908, 909 }.Select(id => answers.Single(r => r.SurveyItemId == id).ResponseText));
                // The rows are sorted as tuples, so the expected list is ordered by item id and
                // then subject id.
                Assert.Equal(new[] { (911, 1011, "3"), (911, 1012, "2"), (912, 1011, "Yes"), (912, 1012, "No") },
                    answers.Where(r => r.SurveyItemSubjectId != null).Select(r => (r.SurveyItemId, r.SurveyItemSubjectId.Value, r.ResponseText)).OrderBy(r => r));
            }
        }

        [Fact]
        public void ExtrasQuestions_UnknownTypeShowsItsMessage_NumericWithDecimalPlacesAndIgnoreZero()
        {
            using (var app = OpenVisit())
            {
                AnswerShelf(app);
                app.Tap("Extras");
                // The unsupported question is shown both on screen and as a toast, and Next simply
                // moves past it.
                Assert.True(Shows(app, "Outlet map") && Shows(app, "This question type is not supported."));
                Assert.Equal("This question type is not supported.", Toasts());
                app.Tap("Next");

                Assert.True(Shows(app, "Shelf length (m)"));
                // The decimal question wants a point, exactly two places and at most 10, checked
                // in that order as the three cases show.
                foreach (var (typed, error) in new[] { ("2", "Enter a number with a decimal point."), ("2.5", "Enter exactly 2 decimal places."), ("10.50", "The value must not be more than 10.") })
                {
                    Type(typed); app.Tap("Next");
                    Assert.Contains("error \"" + error + "\"", app.Screen);
                }
                Type("0.00"); app.Tap("Next");
                // Zero is refused with only the general toast, and the survey screen stays open.
                Assert.Equal(("The answer is not valid.", "RenderSurveyActivity"), (Toasts(), app.Activity));
                Type("2.50"); app.Tap("Next");
                Assert.Contains("Extras | 1 of 2 questions answered", Groups(app));
                // The accepted text is stored as the decimal 2.5.
                Assert.Equal(2.5m, SurveyItemResponseData.GetSurveyItemResponsesForSurvey(301, 401).Single(r => r.SurveyItemId == 914).ResponseValue);
            }
        }

        [Fact]
        public void RoutingHidingOutletMappingAndQuestionDates_DecideWhichQuestionsShow()
        {
            using (var app = OpenVisit())
            {
                // "No" routes to the end of the script: the group ends and every later question drops out.
                app.Tap("On the shelf");
                app.Tap("Next");
                // "No" ends the group at once, so the overview counts just the two questions that
                // were shown.
                app.Check("No", true); app.Tap("Next");
                Assert.Equal("On the shelf | 2 of 2 questions answered | 1 of 1 mandatory questions answered", Groups(app));

                // "Yes" brings them back; Gamma as best seller hides the facings count, so Next goes on to the numeric list.
                app.Tap("On the shelf");
                app.Tap("Next");
                app.Check("Yes", true); app.Tap("Next");
                app.Check("Alpha", true); app.Tap("Next");
                // Position 3 (Gamma) skips the facings count, so Next shows the numeric list
                // directly.
                Pick(3); app.Tap("Next");
                Assert.True(Shows(app, "Units by position"));
                app.Tap("Start");
                // Five questions remain visible. The numeric list was left unanswered by going to
                // Start, which gives 4 of 5.
                Assert.StartsWith("On the shelf | 4 of 5 questions answered", Groups(app));

                // Extras: the outlet map (this outlet's group) and the shelf length (this chain, dated until 2099) show;
                // the grocers' question (their chain and outlet) and the Christmas 2025 one do not.
                Assert.EndsWith("Extras | 0 of 2 questions answered | 0 of 0 mandatory questions answered", Groups(app));
                app.Tap("Extras");
                Assert.True(Shows(app, "Outlet map"));
                app.Tap("Next");
                Assert.True(Shows(app, "Shelf length (m)"));
                app.Tap("Next");
                Assert.Equal("SurveyQuestionGroupActivity", app.Activity);

                // Beta as best seller hides the outlet map in the other group; the facings count comes back.
                app.Tap("On the shelf");
                // Three Nexts pass the intro, the Yes/No and the tick boxes, keeping their
                // answers, to reach the spinner.
                app.Tap("Next"); app.Tap("Next"); app.Tap("Next");
                Pick(2); app.Tap("Next");
                Assert.True(Shows(app, "Total facings"));
                app.Tap("Start");
                // With the outlet map hidden, Extras counts a single question.
                Assert.EndsWith("Extras | 1 of 1 questions answered | 0 of 0 mandatory questions answered", Groups(app));
            }
        }

        [Fact]
        public void Photos_AttachedThroughTheCamera_ReplacedAndTheMandatoryCountEnforced()
        {
            using (var app = OpenVisit())
            {
                app.Tap("Details");
                Type("Sam"); app.Tap("Next");
                // Without a photo, Next is refused with the photo-count toast ahead of the general
                // one.
                Assert.Equal("At least 1 photos are required. | The answer is not valid.", Toasts(2));
                Assert.Contains("ImageButton image StoreMerchPhoto", app.Screen);

                TapIcon(0);
                // On the first tap the icon's menu offers to attach photos. Take photo opens
                // SurveyCameraActivity, and Close returns to the question with new icon images.
                Assert.Equal("Attach photos", ((TextView)Device.Find("txtDetails")).Text);
                app.Tap("Take photo");
                Assert.Equal("SurveyCameraActivity", app.Activity);
                app.Tap("Close");
                Assert.Contains("image DepotMerchPhoto", app.Screen);
                Assert.Contains("ImageButton image CompartorMerchPhoto", app.Screen);

                TapIcon(0);
                // Once a photo exists, the menu offers a new photo instead. Taking it opens the
                // camera app directly and stays on RenderSurveyActivity, so the camera has been
                // opened twice.
                Assert.Equal("Take new photo", ((TextView)Device.Find("txtDetails")).Text);
                app.Tap("Take photo");
                Assert.Equal("RenderSurveyActivity", app.Activity);
                Assert.Equal(2, Device.Opened.Count(o => o.App == "camera"));
                app.Tap("Next");

                Assert.True(Shows(app, "Notes for the account manager"));
                // A single stored photo after two takes shows the new one replaced the first
                // rather than being added.
                var photo = Assert.Single(PhotoData.GetPhotosByRefIdAndVisitId(907, 401));
                Assert.Matches(@"Pictures/Reach/Photo_\d\d_\d\d_\d{4}_\d\d_\d\d_\d\d\.jpg$", photo.LocalPath);
                // The stored bytes must equal the file at its local path.
                Assert.Equal(File.ReadAllBytes(photo.LocalPath), photo.Content);
            }
        }

        [Fact]
        public void Complete_RefusedWithGroupsMissingAnswersOrPhotos_ExitKeepsAnswers_AcceptedShowsCompletedAndHomePromptsToSync()
        {
            using (var app = OpenVisit())
            {
                app.Tap("On the shelf");
                app.Tap("Next");
                app.Check("Yes", true); app.Tap("Next");
                app.Tap("Start");
                app.Tap("Complete survey");
                // Completion is refused with one toast per group and problem: answers and photos
                // are counted separately, so Details appears twice.
                Assert.Equal(new[] { "Group: On the shelf (2 question(s) missing mandatory responses)", "Group: Details (2 question(s) missing mandatory responses)",
                    "Group: Details (1 question(s) missing mandatory photos)" }, Device.Toasts.Skip(Device.Toasts.Count - 3).Select(t => t.Text));
                Assert.Contains("\"0 of 2 mandatory questions answered\" error \"Mandatory questions are not answered.\"", app.Screen);

                // Exit keeps the partial answers, and the visit shows as in progress.
                app.Tap("Exit survey");
                Assert.Contains("ImageView #img_startVisit image VisitList_InProgress", app.Screen);
                app.Tap("btn_start_visit");
                // Reopening shows the intro and Yes/No answers kept, so 2 of 6 are answered.
                Assert.StartsWith("On the shelf | 2 of 6 questions answered", Groups(app));

                AnswerShelf(app);
                // Gamma as best seller hides the facings count answered above; completing removes that answer.
                app.Tap("On the shelf");
                app.Tap("Next"); app.Tap("Next"); app.Tap("Next");
                // Position 3 (Gamma) hides the facings count that AnswerShelf answered with 12.
                Pick(3); app.Tap("Next"); app.Tap("Start");
                app.Tap("Details");
                Type("Sam"); TapIcon(0); app.Tap("Take photo"); app.Tap("Close"); app.Tap("Next");
                app.Tap("Next");
                Type("1/2/27"); app.Tap("Next");
                Type("3"); app.Tap("Next"); app.Check("Yes", true); app.Tap("Next");
                Type("2"); app.Tap("Next"); app.Check("No", true); app.Tap("Next");
                // This time the shelf, the Details answers and the photo are all present, so
                // completion is accepted.
                app.Tap("Complete survey");

                Assert.Equal("VisitActivity", app.Activity);
                Assert.Contains("ImageView #img_startVisit image VisitList_Completed", app.Screen);
                var response = SurveyResponseData.GetSurveyResponseByCallfileVisitId(401);
                // The exit status is 1, and item 905's hidden answer is no longer stored.
                Assert.Equal(1, response.ExitStatusId);
                Assert.DoesNotContain(SurveyItemResponseData.GetSurveyItemResponsesForSurvey(301, 401), r => r.SurveyItemId == 905);
                // VisitTimeOut no longer holds the in-progress marker value once the survey is
                // completed.
                Assert.NotEqual(SurveyResponseData.DateForInProgressSurvey, response.VisitTimeOut);
                app.Choose("Home");
                Assert.Equal("HomeView", app.Activity);
                // Back home, the completed visit makes the app prompt for a sync.
                Assert.Contains("Dialog: AlertDialog \"You have completed visits to send. Sync now?\"", app.Screen);
            }
        }
    }
}
