/*
 * Drives a survey one question at a time. The static members of SurveyController hold the 1-based
 * question position, the current responses and the error messages, and this activity renders
 * whichever question that position points to. RenderQuestion gets an item controller and has it
 * build its control. It then pulls the control's layout through reflection and wraps it in a
 * scroll view with a Previous/Start/Next bar. Moving forward validates and saves, moving back
 * saves without validating, and both step over hidden questions. A table controller navigates its
 * own inner questions until it runs past either end, and leaving either end of the group or
 * pressing Start finishes the activity.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android.Render;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Controller.Render;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Services;
using ActivityFlags = Android.Content.ActivityFlags;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "Contoso And Fabrikam's Tactical App")]
    public class RenderSurveyActivity : BaseActivity, ISurveyView
    {
        /// <summary>
        /// Survey last passed to RenderSurvey; the position checks use it to ask the controller
        /// whether a question is hidden.
        /// </summary>
        private Survey _survey;
        /// <summary>
        /// Controller for the question on screen. It may be a table controller, which
        /// TableController exposes, and it is null when no controller exists for the current item.
        /// </summary>
        private ISurveyItemController _currentlyRenderedQuestionController;
        /// <summary>
        /// Set true by SaveResponseForQuestion and reset on every render, so OnPause saves only
        /// responses that navigation has not already stored.
        /// </summary>
        private bool _currentQuestionResponsesSaved = false;
        /// <summary>
        /// Instance resolved from the MvvmCross container for loading, hiding and database work;
        /// position, responses and messages are read through SurveyController's static members
        /// instead.
        /// </summary>
        private readonly SurveyController _surveyController = Mvx.IocConstruct<SurveyController>();

        /// <summary>
        /// Public method names that RenderQuestion looks up by reflection on each rendered control;
        /// a control without them adds no layout.
        /// </summary>
        public static string GetContentMethod = "GetContent";
        private const string GetPhotoContentMethod = "GetPhotoContent";

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.survey_render);
        }

        protected override string ActivityTitle => string.Empty;

        #region Lifecycle Methods

        protected override BaseViewController ViewController => _surveyController;

        /// <summary>
        /// HideTitle is set before calling the base overload, and SurveyView is assigned before
        /// Load, so any call back from Load reaches this activity.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            HideTitle = true;
            OnCreate(bundle, false);

            _surveyController.SurveyView = this;
            _surveyController.Load();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // AddedPhoto is static and cleared before redrawing, so each set flag causes one
            // redraw of the current question.
            if (SurveyController.AddedPhoto)
            {
                SurveyController.AddedPhoto = false;
                RenderQuestion();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Catch for unsaved responses.
            if (!_currentQuestionResponsesSaved && _currentlyRenderedQuestionController != null)
            {
                // Saves with passedValidation false, so leaving the screen keeps whatever was
                // entered without validating it.
                SaveResponseForQuestion(false);
            }
        }

        #endregion

        #region ISurveyView Methods

        public void LoadView()
        {
        }

        public void RenderSurvey(Survey survey)
        {
            _survey = survey;

            if (_survey != null)
            {
                // The value returned by InitDbResponse becomes the current visit's date before any
                // question is shown.
                SurveyController.CurrentVisit.VisitDate = _surveyController.InitDbResponse();
                // the index here is 1-based because of the ToC question on the first screen of the survey;
                // if we ever implement a way to have a ToC question on any screen or if we do away with it completely,
                // this can all become 0-based
                if (SurveyController.CurrentRenderedQuestionPosition == 0)
                {
                    // Position 0 means nothing has been shown yet, so CheckNextQuestion moves to
                    // the first visible question. For example, if question 1 is hidden and 2 is
                    // not, the position becomes 2.
                    QuestionNavigation questionNavigationResult = CheckNextQuestion();
                    HandleQuestionNavigationResult(questionNavigationResult);
                }
                else
                {
                    // A nonzero position is redrawn where it stands, without moving.
                    UpdateQuestionDisplay();
                }
            }
        }

        #endregion

        #region ISurveyView RenderControl Methods

        /// <summary>
        /// Each Instantiate method returns a new control bound to this activity as its Android
        /// context. Code holding only the ISurveyView interface can create platform controls
        /// through them.
        /// </summary>
        public IRenderedSurveyItem InstantiateDateTimeRenderer()
        {
            return new GcDateTime(this);
        }

        public IRenderedSurveyItem InstantiateRadioButtonListRenderer()
        {
            return new GcRadioButtonList(this);
        }

        public IRenderedSurveyItem InstantiateSingleLineRenderer()
        {
            return new GcTextBox(this);
        }

        public IRenderedSurveyItem InstantiateMultiLineRenderer()
        {
            return new GcMultiline(this);
        }

        public IRenderedSurveyItem InstantiateNumericRenderer()
        {
            return new GcNumeric(this);
        }

        public IRenderedSurveyItem InstantiateNumericListRenderer()
        {
            return new GcNumericList(this);
        }

        public IRenderedSurveyItem InstantiateCheckBoxListRenderer()
        {
            return new GcCheckBoxList(this);
        }

        public IRenderedSurveyItem InstantiateDropDownListRenderer()
        {
            return new GcDropDownList(this);
        }

        public IRenderedSurveyItem InstantiateMessageRenderer()
        {
            return new GcMessage(this);
        }

        public IRenderedSurveyItem InstantiateTableRenderer()
        {
            return new GcTable(this);
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole screen for the current position. An override controller is used as
        /// is. With no override and no active table, a fresh controller is built from the position
        /// and current responses. With an active table, the table controller stays in place and
        /// renders its own current question.
        /// </summary>
        private void RenderQuestion(ISurveyItemController controllerOverride = null)
        {
            // Both messages are cleared on each render, so later toasts from ShowErrorMessages
            // reflect only navigation after this point.
            SurveyController.ErrorMessageSpecific = string.Empty;
            SurveyController.ErrorMessageGeneric = string.Empty;

            if (controllerOverride != null)
            {
                _currentlyRenderedQuestionController = controllerOverride;
            }

            if (TableController == null && controllerOverride == null)
            {
                RenderSurveyController renderSurveyController = new RenderSurveyController(this);
                var currentController = renderSurveyController.GetSurveyItemController(SurveyController.CurrentRenderedQuestionPosition, SurveyController.CurrentResponses);

                _currentlyRenderedQuestionController = currentController;
                if (_currentlyRenderedQuestionController != null)
                {
                    // RefreshDisplay passes the same instance back as the override, so a redraw
                    // keeps this controller and its state rather than rebuilding one from the
                    // position.
                    _currentlyRenderedQuestionController.RefreshDisplay = () => RenderQuestion(currentController);
                }
            }

            LinearLayout content = new LinearLayout(this) { Orientation = Orientation.Vertical };
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            content.LayoutParameters = layoutParams;

            content.SetBackgroundDrawable(MainApp.Current.BackgroundImage);

            if (_currentlyRenderedQuestionController != null)
            {
                _currentlyRenderedQuestionController.RenderControl();
                // A freshly rendered question counts as unsaved until SaveResponseForQuestion
                // runs.
                _currentQuestionResponsesSaved = false;

                if (_currentlyRenderedQuestionController.SurveyItemControl != null)
                {
                    // This allows supported controls to be rendered without having to reference them.
                    Type controlType = _currentlyRenderedQuestionController.SurveyItemControl.GetType();
                    // GetMethod finds only a public method of that name and returns null when it
                    // is absent, leaving just the navigation bar on screen.
                    MethodInfo method = controlType.GetMethod(GetContentMethod);

                    if (method != null)
                    {
                        // Called with an empty argument array; a result that is not a LinearLayout
                        // becomes null through the as cast and is skipped.
                        LinearLayout linearLayout = method.Invoke(_currentlyRenderedQuestionController.SurveyItemControl, Type.EmptyTypes) as LinearLayout;

                        if (linearLayout != null)
                        {
                            content.AddView(linearLayout);
                            // The photo layout is looked up only when the main layout exists, and
                            // it is added below it.
                            MethodInfo photoMethod = controlType.GetMethod(GetPhotoContentMethod);
                            if (photoMethod != null)
                            {
                                LinearLayout photoLayout = photoMethod.Invoke(_currentlyRenderedQuestionController.SurveyItemControl, Type.EmptyTypes) as LinearLayout;
                                if (photoLayout != null)
                                {
                                    content.AddView(photoLayout);
                                }
                            }
                        }
                    }
                }

                RenderNavigationButtons(content);
            }
            else
            {
                // With no controller, the item title and a notice are shown along with a short
                // toast; navigation buttons are still added so the user can move on.
                RenderUnsupportedQuestionScreen(content);
                ShowToast(Resources.GetString(Resource.String.UnknownSurveyItem), ToastLength.Short);
            }
        }

        /// <summary>
        /// Replaces the activity's entire view. The content goes into a ScrollView that becomes the
        /// content view, and the button bar is then added over it.
        /// </summary>
        private void RenderNavigationButtons(LinearLayout content)
        {
            // Instantiate buttons.
            Button navigateStartButton = new Button(this) { Text = Resources.GetString(Resource.String.NavigateStart) };
            Button navigatePreviousButton = new Button(this) { Text = Resources.GetString(Resource.String.NavigatePreviousQuestion) };
            Button navigateNextButton = new Button(this) { Text = Resources.GetString(Resource.String.NavigateNextQuestion) };

            // Hook event listeners.
            navigateStartButton.Click += StartButtonClick;
            navigatePreviousButton.Click += PreviousButtonClick;
            navigateNextButton.Click += NextButtonClick;

            int largerButtonFontSize = 14;
            StyleHelper.StylePurple(navigateStartButton, this, largerButtonFontSize, true);
            // Margins give even spacing. Previous has left 10 dp, Start has 10 dp on each side,
            // and Next has right 10 dp, so the outer edges and both gaps are each 10 dp.
            LinearLayout.LayoutParams navigateStartLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1,
                LeftMargin = RenderingHelper.ConvertDpToPixels(10),
                RightMargin = RenderingHelper.ConvertDpToPixels(10),
            };
            navigateStartButton.LayoutParameters = navigateStartLayoutParams;

            StyleHelper.StylePurple(navigatePreviousButton, this, largerButtonFontSize, true);
            LinearLayout.LayoutParams navigatePreviousLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1,
                LeftMargin = RenderingHelper.ConvertDpToPixels(10),
            };
            navigatePreviousButton.LayoutParameters = navigatePreviousLayoutParams;

            StyleHelper.StylePurple(navigateNextButton, this, largerButtonFontSize, true);
            LinearLayout.LayoutParams navigateNextLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
            {
                Weight = 1,
                RightMargin = RenderingHelper.ConvertDpToPixels(10),
            };
            navigateNextButton.LayoutParameters = navigateNextLayoutParams;

            // Buttonbar.
            LinearLayout buttonBar = new LinearLayout(this) { Orientation = Orientation.Horizontal };
            LinearLayout.LayoutParams buttonBarLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent)
            {
                Gravity = GravityFlags.Bottom,
                BottomMargin = RenderingHelper.ConvertDpToPixels(10),
            };
            buttonBar.LayoutParameters = buttonBarLayoutParams;

            // Scrollview.
            var scrollView = new ScrollView(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent, 1f),
                FillViewport = true
            };
            scrollView.AddView(content);
            // The 60 dp of bottom padding lets the end of the content scroll clear of the bar laid
            // over the bottom of the screen.
            scrollView.SetPadding(0, 0, 0, RenderingHelper.ConvertDpToPixels(60));

            // Add buttons and maybe transparency to buttonbar.
            buttonBar.AddView(navigatePreviousButton);
            buttonBar.AddView(navigateStartButton);
            buttonBar.AddView(navigateNextButton);

            buttonBar.SetPadding(0, RenderingHelper.ConvertDpToPixels(5), 0, RenderingHelper.ConvertDpToPixels(5));
            buttonBar.SetVerticalGravity(GravityFlags.Bottom);

            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent)
            {
                Gravity = GravityFlags.Bottom
            };

            // SetContentView must run first; AddContentView then layers the bar on top of this new
            // scroll view rather than on the previous screen.
            SetContentView(scrollView);
            AddContentView(buttonBar, layoutParams);
        }

        private void RenderUnsupportedQuestionScreen(LinearLayout content)
        {
            // Display question title.
            SurveyItem surveyItem = SurveyController.CurrentGroupSurveyItemCollection[SurveyController.CurrentRenderedQuestionPosition - 1];

            if (surveyItem != null)
            {
                LinearLayout top = new LinearLayout(this) { Orientation = Orientation.Vertical };

                TextView titleTextView = new TextView(this) { Text = surveyItem.VariantText };
                StyleHelper.SetQuestionHeaderAppearance(titleTextView, this, false, top);

                top.AddView(titleTextView);
                content.AddView(top);

                // Display message.
                TextView messageTextView = new TextView(this) { Text = Resources.GetString(Resource.String.UnknownSurveyItem) };
                StyleHelper.SetStyle(messageTextView, this, 15f);
                messageTextView.SetBackgroundResource(Resource.Drawable.TwirlBackgroundOneTwentyPercent);
                content.AddView(messageTextView);
            }

            RenderNavigationButtons(content);
        }

        private bool ValidateQuestion()
        {
            // Requires a non-null controller; both callers check for this first.
            bool result = _currentlyRenderedQuestionController.IsValidInput();

            if (!result)
            {
                // Only the generic message is set here; ShowErrorMessages shows it once
                // LoadNextQuestion reports FailedValidation.
                DisplayInvalidResponse();
            }

            return result;
        }

        /// <summary>
        /// Runs when navigation passes either end. In a table, setting TableController to null
        /// clears the current controller. The following load call therefore skips validation and
        /// saving and only moves past hidden questions from the current position. Outside a table,
        /// the activity finishes.
        /// </summary>
        private async void HandleEndOfNavigation(QuestionNavigation result)
        {
            if (TableController != null)
            {
                TableController = null;

                var progressDialog = ProgressDialog.Show(this, "", Resources.GetString(Resource.String.LoadingSurvey), true);
                QuestionNavigation questionNavigation;
                switch (result)
                {
                    case QuestionNavigation.AboveMaxQuestions:
                        questionNavigation = await LoadNextQuestion();
                        break;
                    case QuestionNavigation.BeforeFirstQuestion:
                        questionNavigation = await LoadPreviousQuestion();
                        break;
                    default:
                        // Only AboveMaxQuestions and BeforeFirstQuestion reach this switch,
                        // through HandleQuestionNavigationResult.
                        throw new ArgumentException("QuestionNavigation is an unexpected value.");
                }

                progressDialog.Dismiss();

                HandleQuestionNavigationResult(questionNavigation);
            }
            else
            {
                this.GoToVisitScreenWithQuestionGroupSummary();
            }
        }

        private void HandleQuestionNavigationResult(QuestionNavigation result)
        {
            // Values not listed here are ignored and leave the screen unchanged.
            switch (result)
            {
                case QuestionNavigation.Ok:
                    UpdateQuestionDisplay();
                    break;

                case QuestionNavigation.FailedValidation:
                    ShowErrorMessages();
                    break;

                case QuestionNavigation.AboveMaxQuestions:
                case QuestionNavigation.BeforeFirstQuestion:
                    HandleEndOfNavigation(result);
                    break;
            }
        }

        /// <summary>
        /// In a table, the table moves through its own questions synchronously. Otherwise
        /// validation runs here and saving and advancing run on a pool thread. The dialog is closed
        /// before the result is handled, and any exception is logged and rethrown.
        /// </summary>
        private async void NextButtonClick(object sender, EventArgs e)
        {
            try
            {
                var progressDialog = ProgressDialog.Show(this, "", Resources.GetString(Resource.String.LoadingSurvey), true);

                if (TableController != null)
                {
                    QuestionNavigation questionNavigation = TableController.NavigateNextQuestion();
                    progressDialog.Dismiss();

                    HandleQuestionNavigationResult(questionNavigation);
                }
                else
                {
                    QuestionNavigation questionNavigation = await LoadNextQuestion();
                    progressDialog.Dismiss();

                    HandleQuestionNavigationResult(questionNavigation);
                }
            }
            catch (Exception ex)
            {
                EventLogging.LogException(ex, "Error on Survey Render Next Button click.");
                throw;
            }
        }

        /// <summary>
        /// The getter yields the current controller only when it is a table controller, and null
        /// otherwise. The setter replaces the current controller with any value, including null.
        /// </summary>
        public ITableController TableController
        {
            get { return _currentlyRenderedQuestionController as ITableController; }
            set { _currentlyRenderedQuestionController = value; }
        }

        private Task<QuestionNavigation> LoadNextQuestion()
        {
            if (_currentlyRenderedQuestionController == null)
            {
                // With no controller there is nothing to validate or save, so it only advances.
                return Task.Run<QuestionNavigation>(() => CheckNextQuestion());
            }

            // Validation runs on the calling thread before Task.Run; only saving and moving the
            // position happen on the pool thread.
            bool questionPassedValidation = ValidateQuestion();

            return Task.Run(() =>
            {
                if (questionPassedValidation)
                {
                    this.SaveResponseForQuestion(true);

                    return CheckNextQuestion();
                }

                // On failure nothing is saved and the position is unchanged.
                return QuestionNavigation.FailedValidation;
            });
        }

        private QuestionNavigation CheckNextQuestion()
        {
            // Moves forward and skips hidden questions by calling itself again. Example: with 5
            // questions, 3 and 4 hidden, and position 2, the position ends at 5. Reaching the end
            // of the group returns AboveMaxQuestions, and the position stays at the last
            // question.
            if (SurveyController.CurrentRenderedQuestionPosition < SurveyController.TotalNumberOfSurveyQuestionsInGroup())
            {
                SurveyController.CurrentRenderedQuestionPosition += 1;

                if (!_surveyController.IsQuestionHidden(_survey, SurveyController.CurrentRenderedQuestionPosition))
                {
                    return QuestionNavigation.Ok;
                }

                return CheckNextQuestion();
            }

            return QuestionNavigation.AboveMaxQuestions;
        }

        /// <summary>
        /// Same flow as NextButtonClick in the opposite direction.
        /// </summary>
        private async void PreviousButtonClick(object sender, EventArgs e)
        {
            var progressDialog = ProgressDialog.Show(this, "", Resources.GetString(Resource.String.LoadingSurvey), true);

            if (TableController != null)
            {
                QuestionNavigation questionNavigation = TableController.NavigatePreviousQuestion();
                progressDialog.Dismiss();

                HandleQuestionNavigationResult(questionNavigation);
            }
            else
            {
                QuestionNavigation questionNavigation = await LoadPreviousQuestion();
                progressDialog.Dismiss();

                HandleQuestionNavigationResult(questionNavigation);
            }
        }

        private Task<QuestionNavigation> LoadPreviousQuestion()
        {
            if (_currentlyRenderedQuestionController == null)
            {
                return Task.Run<QuestionNavigation>(() => CheckPreviousQuestion());
            }

            return Task.Run(() =>
            {
                // Going back saves with passedValidation false and never validates, so invalid
                // input does not block backward movement.
                this.SaveResponseForQuestion(false);

                return CheckPreviousQuestion();
            });
        }

        private QuestionNavigation CheckPreviousQuestion()
        {
            // Stops at position 1; there is no question 0 to go back to, so the result is
            // BeforeFirstQuestion.
            if (SurveyController.CurrentRenderedQuestionPosition > 1)
            {
                // Example: if question 1 is hidden and the position is 2, it drops to 1, recurses,
                // and returns BeforeFirstQuestion with the position left at 1.
                SurveyController.CurrentRenderedQuestionPosition -= 1;

                if (!_surveyController.IsQuestionHidden(_survey, SurveyController.CurrentRenderedQuestionPosition))
                {
                    return QuestionNavigation.Ok;
                }

                return CheckPreviousQuestion();
            }

            return QuestionNavigation.BeforeFirstQuestion;
        }

        private void UpdateQuestionDisplay()
        {
            // Must have a question.
            if (SurveyController.CurrentRenderedQuestionPosition > 0 &&
                SurveyController.CurrentRenderedQuestionPosition <= SurveyController.TotalNumberOfSurveyQuestionsInGroup())
            {
                RenderQuestion();
            }
        }

        private void ShowErrorMessages()
        {
            // The specific message uses a long toast and the generic one a short toast; both show
            // when both are set.
            if (SurveyController.ErrorMessageSpecific != string.Empty)
            {
                ShowToast(SurveyController.ErrorMessageSpecific, ToastLength.Long);
            }

            if (SurveyController.ErrorMessageGeneric != string.Empty)
            {
                ShowToast(SurveyController.ErrorMessageGeneric, ToastLength.Short);
            }
        }

        private void ShowToast(string text, ToastLength duration)
        {
            // RunOnUiThread lets callers on pool threads show a toast.
            RunOnUiThread(() => Toast.MakeText(this, text, duration).Show());
        }

        private void StoreThisQuestionsPhotos(int surveyItemId, int? subjectId)
        {
            _surveyController.StorePhotos(surveyItemId, subjectId);
        }

        private void StartButtonClick(object sender, EventArgs e)
        {
            GoToVisitScreen();
        }

        private void GoToVisitScreen()
        {
            Finish();
        }

        private void GoToVisitScreenWithQuestionGroupSummary()
        {
            Finish();
        }

        /// <summary>
        /// Builds a file URI from the campaign brief path and opens it with a PDF viewer only if
        /// one resolves; otherwise, or on any exception, it shows the no-PDF-app toast. It is
        /// static and uses the given context.
        /// </summary>
        public static void OpenCampaignBriefPdf(Context context)
        {
            EventLogging.Log(EventSeverity.Debug, $"Opening pdf file '{SurveyController.CurrentCampaign.BriefPDF}'");
            string filePath = System.IO.Path.Combine(StorageLocations.CampaignBriefStoragePath, SurveyController.CurrentCampaign.BriefPDF);
            global::Android.Net.Uri path = global::Android.Net.Uri.Parse("file:///" + filePath);
            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(path, "application/pdf");
            intent.AddFlags(ActivityFlags.ClearTop);

            try
            {
                var activities = context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
                // A null or empty list of matching activities leads to the toast instead of
                // StartActivity.
                bool isIntentSafe = activities != null && activities.Any();

                if (isIntentSafe)
                {
                    context.StartActivity(intent);
                }
                else
                {
                    Toast.MakeText(context, context.Resources.GetString(Resource.String.NoPDFAppOnDevice), ToastLength.Short).Show();
                }
            }
            catch (Exception)
            {
                Toast.MakeText(context, context.Resources.GetString(Resource.String.NoPDFAppOnDevice), ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Order matters: the controller's responses are updated, then photos are stored, then the
        /// database row is written, and finally the saved flag is set. Requires a non-null current
        /// controller.
        /// </summary>
        private void SaveResponseForQuestion(bool passedValidation)
        {
            // This needs to happen before the UpdateResponses call because it updates the response objects.
            _currentlyRenderedQuestionController.UpdateResponses(passedValidation);

            int surveyItemId;
            int? subjectId = null;
            if (TableController != null)
            {
                // In a table, the id comes from the table's current question and the subject id
                // from the table; otherwise subjectId stays null.
                surveyItemId = TableController.CurrentQuestion().Id;
                subjectId = TableController.SubjectId;
            }
            else
            {
                surveyItemId = _currentlyRenderedQuestionController.SurveyItem.SurveyItemId;
            }

            StoreThisQuestionsPhotos(surveyItemId, subjectId);
            _surveyController.UpdateDbResponse(surveyItemId, subjectId, passedValidation);

            _currentQuestionResponsesSaved = true;
        }

        public void DisplayInvalidResponse()
        {
            // Only sets the message; ShowErrorMessages displays it later.
            SurveyController.ErrorMessageGeneric = Resources.GetString(Resource.String.RenderInvalidInput);
        }
    }
}
