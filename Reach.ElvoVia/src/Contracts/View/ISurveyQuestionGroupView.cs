/*
 * Question group screen contract: loading and showing the route-or-hiding message.
 */
namespace Reach.ElvoVia.Contracts.View {
	public interface ISurveyQuestionGroupView : IView {
		void LoadView();

		void DisplayRouteOrHidingPreventingGroupEnabledMessage();
	}
}
