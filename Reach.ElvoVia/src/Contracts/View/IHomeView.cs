namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the home screen.
	/// </summary>
	public interface IHomeView : IView {
		void LoadView();
	}
}
