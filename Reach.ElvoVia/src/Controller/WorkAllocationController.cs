/*
 * Controls the work allocation screen. It lists the current user's campaigns with their visit
 * counts, with a combined entry first. It opens campaign brief PDFs from local storage and drills
 * into the period screen for a chosen campaign. The data source comes from the Mvx container, and
 * WorkAllocationView must be set before any method that uses it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;
using System.IO;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Controller
{
	public class WorkAllocationController: BaseViewController
	{
		private ICampaignVisitsViewModelData _CampaignVisitsViewModelData;

		public WorkAllocationController(IRestApi restApi)
		{
			_RestApi = restApi;
			_CampaignVisitsViewModelData = Mvx.Resolve<ICampaignVisitsViewModelData>();
		}

		public IWorkAllocationView WorkAllocationView { get; set;}

		protected override IView View
		{
			get { return WorkAllocationView; }
		}

		public void Load()
		{
			WorkAllocationView.LoadView();
		}

		public IList<CampaignVisitsViewModel> GetCampaignAndVisitDetails(string allCampaignsDescription)
		{
			var campaignViewModels = _CampaignVisitsViewModelData.GetViewModelsForUser(Application.CurrentUser.UserId, true, Application.CurrentUserSettings.IncludeInactiveCampaignsCallfiles);

			// Example: campaigns with 3 and 5 visits give a combined entry at index 0 with
			// CampaignId -1 and VisitCount 8, and the other campaigns move down one place.
			var visitCount = campaignViewModels.Sum(vm => vm.VisitCount);

			campaignViewModels.Insert(0, new CampaignVisitsViewModel() { CampaignId = -1, CampaignName = allCampaignsDescription, VisitCount = visitCount});

			return campaignViewModels;
		}


		public void LoadPdf(string pdfFilename)
		{
			EventLog.Log(EventSeverity.InformationOnly, string.Format("Opening pdf file '{0}'", pdfFilename));
			// Only the file name comes from the caller; the folder is always the campaign brief
			// storage path.
			string path = Path.Combine(StorageLocations.CampaignBriefStoragePath, pdfFilename);
			WorkAllocationView.LoadPdf(path);
		}


		public void DrillToPeriodList(Campaign selectedCampaign)
		{
			WorkAllocationView.LoadPeriodScreen(selectedCampaign);
		}
	}
}
