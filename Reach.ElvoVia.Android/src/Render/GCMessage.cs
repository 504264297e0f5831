/*
 * Renders a survey item that only shows text: CreateControl stores the controller and draws the
 * header from its VariantText, and no input view is added.
 */
using Android.Content;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Android.Render
{
    public class GcMessage : RenderedItem, IMessageRenderer
    {
        private ISurveyItemController _surveyItemController;

        public GcMessage(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region IMessageRenderer Implementation

        public virtual void CreateControl(ISurveyItemController surveyItemController)
        {
            // Stored first because SurveyItem, read during CreateHeader, comes from this
            // controller.
            _surveyItemController = surveyItemController;
            CreateHeader(SurveyItem.VariantText);
        }

        protected override SurveyItem SurveyItem 
        { 
            get { return _surveyItemController.SurveyItem; } 
        }

        protected override SurveyItemSubject SurveyItemSubject 
        { 
            get { return _surveyItemController.Subject; } 
        }

        public override void UpdateResponses()
        {
            // Nothing to update
        }

        #endregion
    }
}
