/*
 * Controls the visit list screen. It gets the visit data source from the Mvx container and lists
 * visits for the current user, SelectedCallfile and search text. It also passes the user's actions
 * (starting a visit, viewing an outlet, showing or hiding the campaign column) to IVisitView and
 * logs some of them. SelectedCallfile must be set before GetVisitDetails or
 * DisplayShowHideCampaignButton is used.
 */
using System.Collections.Generic;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Controller
{
	public class VisitController: BaseViewController
	{
		private IVisitsViewModelData _VisitsViewModelData;

		public VisitController(IRestApi restApi)
		{
			_RestApi = restApi;
			_VisitsViewModelData = Mvx.Resolve<IVisitsViewModelData>();
		}

		#region properties

		public IVisitView VisitView { get; set;}

		protected override IView View
		{
			get { return VisitView; }
		}

		public Callfile SelectedCallfile { get; set; }

		public bool DisplayShowHideCampaignButton
		{
			// Campaign id -1 is the id that GetCampaignAndVisitDetails gives to its combined
			// all-campaigns entry.
			get { return SelectedCallfile.CampaignId == -1; }
		}

		/// <summary>
		/// The setting is static, so the column toggle carries over to every VisitController
		/// instance.
		/// </summary>
		public static bool ShowCampaignColumn { get; set; }

		#endregion

		public void Load()
		{
			VisitView.LoadView();
		}

		public IList<VisitsViewModel> GetVisitDetails(string searchCriteria)
		{
			
			return _VisitsViewModelData.GetViewModelsForUserCallfileAndCampaign(
				Application.CurrentUser.UserId, 
				SelectedCallfile.CallfileId, 
				SelectedCallfile.CampaignId, 
				searchCriteria, 
				true, 
				Application.CurrentUserSettings.IncludeInactiveCampaignsCallfiles);
		}


		public void StartVisit(VisitsViewModel visitViewModel)
		{
			EventLog.Log(EventSeverity.InformationOnly, string.Format("Started visit {0}", visitViewModel.CallfileVisitId));
			VisitView.LoadQuestionGroupScreen(visitViewModel);
		}

		public void ShowHideCampaignButtonClicked()
		{
			ShowCampaignColumn = !ShowCampaignColumn;
			VisitView.ReloadListView();
		}

		public void ViewOutletAddress(int outletId)
		{
			EventLog.Log(EventSeverity.InformationOnly, string.Format("User viewing details for outlet id {0}", outletId));
			VisitView.LoadOutletScreen(outletId);
		}	
	}
}
