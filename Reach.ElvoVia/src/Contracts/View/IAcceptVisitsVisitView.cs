/*
 * Declares what the visit-acceptance screen must support: home, sync and outlet navigation, the
 * unassigned-visit filter popup and prompts, progress updates and list reloads.
 */
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts.View {
	public interface IAcceptVisitsVisitView : IView {
		void LoadView();

		void LoadHomeScreen(SyncCodes syncCode);

		/// <summary>
		/// This overload takes the accepted and failed visit counts rather than a SyncCodes result.
		/// </summary>
		void LoadHomeScreen(int visitsAcceptedSuccess, int visitsAcceptedFailure);

		void LoadHomeOrSyncScreen(int visitsAcceptedSuccess, int visitsAcceptedFailure);

		void LoadOutletScreen(int outletId);

		void LoadFilterUnassignedVisitsPopup();

		void CloseFilterUnassignedVisitsPopup();

		void DisplayNoUnassignedVisitsPrompt();

		void DisplayUnassignedVisitsCountPrompt(int numberOfUnassignedVisits);

		void UpdateWorkInProgressControls(int currentCount, int totalCount, int callfileVisitId);

		void ReloadListViewWithMessage(bool loadFinished);

		void ReloadListView();
	}
}
