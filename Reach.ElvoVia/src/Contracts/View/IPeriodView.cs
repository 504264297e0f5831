/*
 * Period screen contract: loading and opening a visit screen for a Callfile.
 */
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.View {
	public interface IPeriodView : IView {
		void LoadView();

		void LoadVisitScreen(Callfile selectedCallfile);
	}
}
