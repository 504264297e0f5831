/*
 * Renders a group of numeric inputs: the header comes from this item, and each option set gets its
 * own GcNumeric child whose content layout is moved into this control. Children are made with
 * InstantiateNumericRenderer and joined with AddChildContentToControl, which finds the child's
 * content method by reflection under the name RenderSurveyActivity.GetContentMethod.
 */
using System.Reflection;
using Android.Content;
using Android.Widget;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Activity = Android.App.Activity;

namespace Reach.ElvoVia.Android.Render
{
    public class GcNumericList : RenderedItem, INumericListRenderer
    {
        private ISurveyItemController _surveyItemController;

        public GcNumericList(Context surveyContext)
        {
            SurveyContext = surveyContext;
        }

        #region INumericListRenderer Implementation

        public void CreateControl(ISurveyItemController surveyItemController)
        {
            _surveyItemController = surveyItemController;
            CreateHeader(SurveyItem.VariantText);
        }

        public IRenderedSurveyItem InstantiateNumericRenderer(RenderItem optionSet)
        {
            // optionSet becomes the child's sub-header item.
            return new GcNumeric(SurveyContext) { SubHeaderRenderItem = optionSet };
        }

        public void AddChildContentToControl(IRenderedSurveyItem renderedChildControl)
        {
            // GetMethod with only a name searches public methods of the child's runtime type; the
            // method found is invoked with no arguments.
            var childControlContentMethod = renderedChildControl.GetType().GetMethod(RenderSurveyActivity.GetContentMethod);
            if (childControlContentMethod != null)
            {
                var childContent = childControlContentMethod.Invoke(renderedChildControl, new object[] {}) as LinearLayout;
                // A missing method or a result that is not a LinearLayout leaves the child out
                // without any error.
                if (childContent != null)
                {
                    childContent.SetBackgroundResource(Resource.Drawable.field_tabbg);
                    // Each child gets one spacer at the bottom of its panel and another after it
                    // in this control.
                    childContent.AddView(AddVerticalSpacer(SurveyContext, 10));
                    Content.AddView(childContent);
                    Content.AddView(AddVerticalSpacer(SurveyContext, 10));
                }
            }
        }

        protected override SurveyItem SurveyItem
        {
            get { return _surveyItemController.SurveyItem; }
        }

        protected override SurveyItemSubject SurveyItemSubject
        {
            get { return _surveyItemController.Subject; }
        }

        #endregion

        #region RenderedItem Implementation

        public override void UpdateResponses()
        {
            _surveyItemController.UpdateResponses();
        }

        #endregion
    }
}
