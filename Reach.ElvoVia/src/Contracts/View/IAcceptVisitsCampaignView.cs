using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for choosing a campaign whose offered visits the user accepts or declines.
	/// </summary>
	public interface IAcceptVisitsCampaignView : IView {
		void LoadView();

		/// <summary>
		/// The sync code tells the home screen which result to report.
		/// </summary>
		void LoadHomeScreen(SyncCodes syncCode);

		/// <summary>
		/// Load pdf at specified path
		/// </summary>
		void LoadPdf(string pdfPath);

		/// <summary>
		/// Attempts loading the campaign brief pdf and updates the UI
		/// </summary>
		void GetCampaignBriefAndUpdateUi();

		void LoadAcceptVisitsVisitScreen(Campaign selectedCampaign);

		/// <summary>
		/// Called when the user goes on without opening the brief pdf prompt.
		/// </summary>
		void UserNotClickedOnPdfPrompt();

		/// <summary>
		/// A null reSelect leaves it open whether loading has finished.
		/// </summary>
		void ReloadListView(bool? reSelect = null);

		void CloseWorkInProgressPopup();

		void ShowDeclineUnassignedVisitsPrompt();
	}
}
