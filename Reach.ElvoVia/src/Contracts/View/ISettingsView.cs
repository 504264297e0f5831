namespace Reach.ElvoVia.Contracts.View {
	/// <summary>
	/// View contract for the settings screen.
	/// </summary>
	public interface ISettingsView : IView {
		void LoadView();
	}
}
