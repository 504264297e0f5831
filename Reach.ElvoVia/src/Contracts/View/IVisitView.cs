using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the visit list of a callfile.
	/// </summary>
	public interface IVisitView : IView {
		void LoadView();

		/// <summary>
		/// Starts a survey with the specified visit view model
		/// </summary>
		void LoadQuestionGroupScreen(VisitsViewModel visitViewModel);

		void LoadOutletScreen(int outletId);

		void ReloadListView();
	}
}
