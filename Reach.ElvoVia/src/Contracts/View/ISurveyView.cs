/*
 * Declares the survey screen: loading, rendering a Survey, reporting an invalid response, and one
 * factory method per question kind, each returning an IRenderedSurveyItem.
 */
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.View {
	public interface ISurveyView : IView {
		void LoadView();

		/// <summary>
		/// Renders a survey onto the screen
		/// </summary>
		void RenderSurvey(Survey survey);

		/// <summary>
		/// Every factory returns the same interface, so the view chooses the concrete renderer for
		/// each kind.
		/// </summary>
		IRenderedSurveyItem InstantiateDateTimeRenderer();

		IRenderedSurveyItem InstantiateRadioButtonListRenderer();

		IRenderedSurveyItem InstantiateSingleLineRenderer();

		IRenderedSurveyItem InstantiateMultiLineRenderer();

		IRenderedSurveyItem InstantiateNumericRenderer();

		IRenderedSurveyItem InstantiateNumericListRenderer();

		IRenderedSurveyItem InstantiateCheckBoxListRenderer();

		IRenderedSurveyItem InstantiateDropDownListRenderer();

		IRenderedSurveyItem InstantiateMessageRenderer();

		IRenderedSurveyItem InstantiateTableRenderer();

		void DisplayInvalidResponse();
	}
}
