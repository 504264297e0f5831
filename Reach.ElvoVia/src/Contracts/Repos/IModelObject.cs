namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Grouping interface for data objects
	/// </summary>
	public interface IModelObject:IDeviceModelObject {
		/// <summary>
		/// Id is the key the repositories use in their Get methods.
		/// </summary>
		int Id { get; set; }
	}
}
