/*
 * Declares the outlet screen's two operations: loading and closing.
 */
namespace Reach.ElvoVia.Contracts.View {
	public interface IOutletView : IView {
		void LoadView();

		void CloseView();
	}
}
