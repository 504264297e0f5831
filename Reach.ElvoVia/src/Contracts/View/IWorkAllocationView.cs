using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the campaign list with its brief pdfs.
	/// </summary>
	public interface IWorkAllocationView : IView {
		void LoadView();

		/// <summary>
		/// Load pdf at specified path
		/// </summary>
		void LoadPdf(string pdfPath);

		/// <summary>
		/// Loads the period screen for the specified campaign
		/// </summary>
		void LoadPeriodScreen(Campaign selectedCampaign);
	}
}
