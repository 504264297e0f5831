namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Marker for every row type the device database holds or a query returns.
	/// </summary>
	public interface IDeviceModelObject {
	}
}
