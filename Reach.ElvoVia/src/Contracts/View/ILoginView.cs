namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the login screen.
	/// </summary>
	public interface ILoginView : IView {
		void LoadView();
	}
}
