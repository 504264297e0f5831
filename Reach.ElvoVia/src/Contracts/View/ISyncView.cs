namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the sync screen.
	/// </summary>
	public interface ISyncView : IView {
		void LoadView();
	}
}
