using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Campaign
	/// </summary>
	public interface ICampaignData {

		/// <summary>
		/// Returns the campaign with the specified id
		/// </summary>
		/// <returns><see cref="Campaign"/></returns>
		Campaign GetCampaign(int id);

		/// <summary>
		/// Updates the campaign
		/// </summary>
		int Update(Campaign campaign, string briefStoragePath);

		/// <summary>
		/// Saves the campaign
		/// </summary>
		int Insert(Campaign campaign, string briefStoragePath);

		/// <summary>
		/// Saves a base 64 encoded pdf (in the campaign's BriefPdf property) to disk, to the given path
		/// </summary>
		void SaveCampaignBriefPdf(Campaign campaign, string storagePath);

		/// <summary>
		/// Queries the database for a list of unique company ids
		/// </summary>
		IList<int> GetCompanyIds();
	}
}
