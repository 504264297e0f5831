using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Survey
	/// </summary>
	public interface ISurveyData {
		/// <summary>
		/// A survey can be found either through a callfile visit or through its callfile.
		/// </summary>
		Survey GetSurveyByCallfileVisitId(int callfileVisitId);

		Survey GetSurveyByCallfileId(int callfileId);

		/// <summary>
		/// Saves a survey
		/// </summary>
		int Insert(Survey survey);
	}
}
