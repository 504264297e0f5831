/*
 * Common surface of rendered survey controls: photo attach and edit icons, validation failure
 * display that returns a string, and nesting of child controls.
 */
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts.Renderer
{
    public interface IRenderedSurveyItem
    {
        void RenderAttachPhotoIcon(bool displayMandatoryPhotoIcon);
        void RenderEditPhotoIcon(int photoSequence);
        string DisplaySurveyItemValidationFailure(RenderSurveyItemFailedValidationTypes failedValidationType);
        void AddChildContentToControl(IRenderedSurveyItem renderedChildControl);
    }
}
