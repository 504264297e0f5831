using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Controller;
using Reach.ElvoVia.Controller.Render.Enums;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Android.Render
{
    /// <summary>
    /// Base for one rendered survey question. CreateHeader must run before anything that adds to
    /// Content, since Content is only created there.
    /// </summary>
    public abstract class RenderedItem : IRenderedSurveyItem
    {
        private EditText _failedValidationTextBox;
        private const string GetPhotoContentMethod = "GetPhotoContent";

        protected LinearLayout Content;

        protected LinearLayout PhotoContent;

        protected LinearLayout HeaderContent;

        protected abstract SurveyItem SurveyItem { get; }

        protected abstract SurveyItemSubject SurveyItemSubject { get; }

        public abstract void UpdateResponses();

        /// <summary>
        /// FailedValidationTextBox property which will create a textbox if needed at time of question rendering.
        /// </summary>
        private EditText FailedValidationTextBox
        {
            get
            {
                // Created on first call
                if (_failedValidationTextBox == null)
                {
                    // Built lazily so the validation box and its spacer are appended to Content
                    // only when a message is first shown, below whatever was rendered by then.
                    _failedValidationTextBox = new EditText(SurveyContext);

                    StyleHelper.SetBackgroundAndText(_failedValidationTextBox, 15f);

                    // Disabled so the user cannot type over the message; it only shows text and
                    // the error marker.
                    _failedValidationTextBox.Enabled = false;

                    Content.AddView(AddVerticalSpacer(SurveyContext, 10));
                    Content.AddView(_failedValidationTextBox);
                }

                return _failedValidationTextBox;
            }
        }

        /// <summary>
        /// Returns main rendered content for an item
        /// </summary>
        /// <returns></returns>
        public LinearLayout GetContent()
        {
            return Content;
        }

        /// <summary>
        /// Returns photo content for an item
        /// </summary>
        /// <returns></returns>
        public LinearLayout GetPhotoContent()
        {
            return PhotoContent;
        }

        /// <summary>
        /// Render attach photo icon for an item
        /// </summary>
        /// <param name="displayMandatoryPhotoIcon">Display as mandatory photo icon</param>
        public void RenderAttachPhotoIcon(bool displayMandatoryPhotoIcon)
        {
            // Add photos widget if needed
            if (PhotoContent == null)
            {
                // PhotoContent stays null until a photo icon is rendered, so items without photos
                // add no photo row.
                PhotoContent = new LinearLayout(SurveyContext);
                PhotoContent.Orientation = Orientation.Horizontal;
            }

            // Get photo button
            var photo = new ImageButton(SurveyContext);

            StyleHelper.StylePhotoImage(photo, displayMandatoryPhotoIcon ? RenderPhotoTypes.AddMandatory : RenderPhotoTypes.AddOptional);
            photo.Click += AttachPhotosClick;

            PhotoContent.AddView(photo);
        }

        /// <summary>
        /// Render edit photo icon for an item
        /// </summary>
        /// <param name="photoSequence">Photo sequence number</param>
        public void RenderEditPhotoIcon(int photoSequence)
        {
            // Add photos widget if needed
            if (PhotoContent == null)
            {
                // Shares the row with attach icons; edit icons are appended after whatever is
                // already in it.
                PhotoContent = new LinearLayout(SurveyContext);
                PhotoContent.Orientation = Orientation.Horizontal;
            }

            // Get photo button, set id of image button to photo sequence number
            var photo = new ImageButton(SurveyContext) { Id = photoSequence };

            StyleHelper.StylePhotoImage(photo, RenderPhotoTypes.EditPhoto);
            photo.Click += EditPhotosClick;

            PhotoContent.AddView(photo);
        }

        /// <summary>
        /// Campaign brief button click event handler
        /// </summary>
        /// <param name="sender">Calling control</param>
        /// <param name="e">Parameters</param>
        private void CampaignBriefButtonClick(object sender, EventArgs e)
        {
            RenderSurveyActivity.OpenCampaignBriefPdf(SurveyContext);
        }

        /// <summary>
        /// Render validation description
        /// </summary>
        /// <param name="failedValidationType">RenderSurveyItemFailedValidationTypes</param>
        public string DisplaySurveyItemValidationFailure(RenderSurveyItemFailedValidationTypes failedValidationType)
        {
            // Ignore request cancellation type failure
            var message = string.Empty;
            // Any type not listed, such as a cancelled request, leaves the message empty and
            // nothing is shown.
            switch (failedValidationType)
            {
                case RenderSurveyItemFailedValidationTypes.MandatoryPhotosNotProvided:
                    // The resource string is a format string taking the mandatory photo count as
                    // its first argument.
                    message = string.Format(SurveyContext.Resources.GetString(Resource.String.RenderSurveyItemFailedValidationMeetOriginalMandatoryPhotoRequirementFailed), SurveyItem.NumberOfPhotosMandatory);
                    break;

                case RenderSurveyItemFailedValidationTypes.UnansweredMandatoryQuestions:
                    message = SurveyContext.Resources.GetString(Resource.String.RenderSurveyItemFailedValidationMessageAllOptionsRequiredFailed);
                    break;

                case RenderSurveyItemFailedValidationTypes.DropDownOptionNotSelected:
                    message = SurveyContext.Resources.GetString(Resource.String.RenderSurveyItemFailedValidationMeetOption);
                    break;

                case RenderSurveyItemFailedValidationTypes.RadioButtonOptionNotSelected:
                    message = SurveyContext.Resources.GetString(Resource.String.RenderSurveyItemFailedValidationAllOption);
                    break;
            }

            // Only a non-empty message touches FailedValidationTextBox, so the box is never
            // created for ignored types.
            if (!string.IsNullOrEmpty(message))
            {
                FailedValidationTextBox.RequestFocus();
                FailedValidationTextBox.Text = message;
                FailedValidationTextBox.Error = message;
            }

            return message;
        }

        /// <summary>
        /// Create header content
        /// </summary>
        /// <param name="variantText">Variant Tex</param>
        public void CreateHeader(string variantText)
        {
            // Content frame
            Content = new LinearLayout(SurveyContext);
            // Replaces any previous Content, so calling this twice drops everything added before.
            Content.Orientation = Orientation.Vertical;

            HeaderContent = new LinearLayout(SurveyContext);
            HeaderContent.Orientation = Orientation.Vertical;

            // Main question text
            var mainPanel = new TextView(SurveyContext);

            // Subheader
            if (SubHeaderRenderItem != null)
            {
                // With a subheader item its name replaces the variant text and the brief button is
                // never offered.
                mainPanel.Text = SubHeaderRenderItem.Name;
                StyleHelper.SetQuestionHeaderAppearance(mainPanel, SurveyContext, true, HeaderContent);
                HeaderContent.AddView(mainPanel);
            }
            else
            {
                mainPanel.Text = variantText;
                StyleHelper.SetQuestionHeaderAppearance(mainPanel, SurveyContext, false, HeaderContent);

                // The brief button is shown only when a campaign is current and has a brief PDF;
                // it is added before the question text so it sits above it.
                if (SurveyController.CurrentCampaign != null && !string.IsNullOrEmpty(SurveyController.CurrentCampaign.BriefPDF))
                {
                    var buttonLayoutParms = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                    {
                        Weight = 1,
                        Gravity = GravityFlags.CenterHorizontal,
                        Height = RenderingHelper.ConvertDpToPixels(30)
                    };

                    var campaignBriefButton = new Button(SurveyContext)
                    {
                        Text = SurveyContext.Resources.GetString(Resource.String.RenderButtonCampaignBrief),
                        LayoutParameters = buttonLayoutParms
                    };

                    StyleHelper.StylePurple(campaignBriefButton, SurveyContext, 15f, true);
                    campaignBriefButton.SetWidth(RenderingHelper.ConvertDpToPixels(50));
                    campaignBriefButton.Click += CampaignBriefButtonClick;
                    HeaderContent.AddView(campaignBriefButton);
                }

                HeaderContent.AddView(mainPanel);
            }

            Content.AddView(HeaderContent);
            Content.AddView(AddVerticalSpacer(SurveyContext, 10));
        }

        /// <summary>
        /// Optional property in the case that we need to override the Name of the variant.
        /// This is used for the #ShortDescription subheader.
        /// </summary>
        public RenderItem SubHeaderRenderItem { get; set; }

        protected Context SurveyContext { get; set; }

        // Attach photo button click event trigger
        protected void AttachPhotosClick(object sender, EventArgs e)
        {
            // Update data before launching camera intent
            UpdateResponses();

            // Set flag indicatin we just returned from photo intent
            SurveyController.AddedPhoto = true;

            // Launch a camera intent
            var cameraintent = new Intent(SurveyContext, typeof(SurveyCameraActivity));

            // All extras are passed as strings, so the camera activity must parse numbers itself.
            cameraintent.PutExtra("SurveyItemId", SurveyItem.SurveyItemId.ToString());

            // Add subject id if we have one (mandatory item not on route item without subject id)
            if (SurveyItemSubject != null)
            {
                cameraintent.PutExtra("SurveyItemSubjectId", SurveyItemSubject.SurveyItemSubjectId.ToString());
            }
            else
            {
                // "0" stands in for no subject so the extra is always present.
                cameraintent.PutExtra("SurveyItemSubjectId", "0");
            }

            cameraintent.PutExtra("MaxNumberOfPhotos", SurveyItem.NumberOfPhotos.ToString());
            cameraintent.PutExtra("IsEditingPhoto", "0");
            // Attach mode sends the fixed sequence "999" rather than an existing photo's sequence.
            cameraintent.PutExtra("Sequence", "999");

            SurveyContext.StartActivity(cameraintent);
        }

        /// <summary>
        /// Edit photo button click event trigger.  Fires up the camera activity in row edit mode
        /// </summary>
        /// <param name="sender">Calling control</param>
        /// <param name="e">Parameters</param>
        protected void EditPhotosClick(object sender, EventArgs e)
        {
            // Update data before launching camera intent
            UpdateResponses();

            // Set flag indicatin we just returned from photo intent
            SurveyController.AddedPhoto = true;

            // Launch a camera intent
            var cameraintent = new Intent(SurveyContext, typeof(SurveyCameraActivity));

            cameraintent.PutExtra("SurveyItemId", SurveyItem.SurveyItemId.ToString());

            // Add subject id if we have one (mandatory item not on route item without subject id)
            if (SurveyItemSubject != null)
            {
                cameraintent.PutExtra("SurveyItemSubjectId", SurveyItemSubject.SurveyItemSubjectId.ToString());
            }
            else
            {
                cameraintent.PutExtra("SurveyItemSubjectId", "0");
            }

            cameraintent.PutExtra("MaxNumberOfPhotos", SurveyItem.NumberOfPhotos.ToString());
            cameraintent.PutExtra("IsEditingPhoto", "1");
            // The sender is assumed to be the ImageButton from RenderEditPhotoIcon, whose Id holds
            // the sequence; another sender type throws.
            cameraintent.PutExtra("Sequence", ((ImageButton)sender).Id.ToString());

            SurveyContext.StartActivity(cameraintent);
        }

        /// <summary>
        /// Creates and add a vertical space
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="height">height of the space</param>
        /// <returns></returns>
        protected Space AddVerticalSpacer(Context context, int height)
        {
            var space = new Space(context);
            space.SetMinimumHeight(RenderingHelper.ConvertDpToPixels(height));
            return space;
        }

        /// <summary>
        /// Creates and adds a horizontal space
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="width">width of the space</param>
        /// <returns></returns>
        protected Space AddHorizontalSpacer(Context context, int width)
        {
            var space = new Space(context);
            space.SetMinimumWidth(RenderingHelper.ConvertDpToPixels(width));
            return space;
        }

        /// <summary>
        /// Extracts contents from rendered variant control and add to item content
        /// </summary>
        /// <param name="renderedChildControl">Rendered child control</param>
        public void AddChildContentToControl(IRenderedSurveyItem renderedChildControl)
        {
            // Get type of child element
            var controlType = renderedChildControl.GetType();

            // Get and render child variant content
            var renderContentMethod = controlType.GetMethod(RenderSurveyActivity.GetContentMethod);
            if (renderContentMethod != null)
            {
                // Looked up by name through reflection, so any child type with a public
                // parameterless method of that name is used; a method missing or returning
                // something other than a LinearLayout adds nothing.
                var linearContentLayout = renderContentMethod.Invoke(renderedChildControl, new object[] { }) as LinearLayout;
                if (linearContentLayout != null)
                {
                    Content.AddView(linearContentLayout);
                }
            }

            // Get and render child item photo prompt content
            var renderPhotoContentMethod = controlType.GetMethod(GetPhotoContentMethod);
            if (renderPhotoContentMethod != null)
            {
                var linearPhotoContentLayout = renderPhotoContentMethod.Invoke(renderedChildControl, new object[] { }) as LinearLayout;
                if (linearPhotoContentLayout != null)
                {
                    // Photo row goes after the child's main content, so photos appear below its
                    // controls.
                    Content.AddView(linearPhotoContentLayout);
                }
            }
        }
    }
}
