namespace Reach.ElvoVia.Contracts.Renderer {

	/// <summary>
	/// Used to indicate whether moving to the next question is allowed
	/// </summary>
	public enum QuestionNavigation {
		/// <summary>
		/// Only Ok lets the move go ahead; the other values name why the move was refused.
		/// </summary>
		Ok,
		FailedValidation,
		AboveMaxQuestions,
		BeforeFirstQuestion
	}

}
