namespace Reach.ElvoVia.Controller.Render.Enums {
	/// <summary>
	/// Used by IMessageTypeStrategy to indicate to IRenderedPhotos the types of
	/// screens that should be displayed
	/// </summary>
	public enum RenderPhotoTypes {
		/// <summary>
		/// Values are set explicitly from 1, so stored or compared numbers stay stable.
		/// </summary>
		AddMandatory = 1, // prior to viewing outlets
		AddOptional = 2, // after viewing outlets
		EditPhoto = 3
	}
}
