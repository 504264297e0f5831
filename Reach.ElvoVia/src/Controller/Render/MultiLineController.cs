/*
 * Multi-line text question that reuses every behaviour of TextBoxController and only sets
 * TextBoxLines to 6 at construction; RenderControl and SurveyItemControl just forward to the base.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Controller.Render
{
    public class MultiLineController : TextBoxController
    {
        public MultiLineController(List<SurveyItemResponse> currentResponses, SurveyItem surveyItem, ITextBoxRenderer textBoxControl, SurveyItemSubject subject) :
            base(currentResponses, surveyItem, textBoxControl, subject)
        {
            TextBoxLines = 6;
        }

        public override void RenderControl()
        {
            base.RenderControl();
        }

        public override IRenderedSurveyItem SurveyItemControl { get { return base.SurveyItemControl; } }
    }
}
