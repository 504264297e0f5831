/*
 * Drives a campaign's period list. It fetches period visit summaries for the current user and
 * SelectedCampaign, puts an all-periods row at the top, and opens a visit list for a chosen
 * callfile. SelectedCampaign and the current user's settings must be set before
 * GetPeriodAndVisitDetails is called.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;

namespace Reach.ElvoVia.Controller
{
    public class PeriodController : BaseViewController
    {
        private readonly IPeriodVisitsViewModelData _PeriodVisitsViewModelData = null;

        #region Local Properties
        public IPeriodView PeriodView { get; set; }
        #endregion


        #region Constructors
        public PeriodController(IRestApi restApi)
        {
            _RestApi = restApi;
            _PeriodVisitsViewModelData = Mvx.Resolve<IPeriodVisitsViewModelData>();
        }
        #endregion

        protected override IView View { get { return PeriodView; } }

		public Campaign SelectedCampaign { get; set; }

		public void Load()
        {
            PeriodView.LoadView();
        }

        /// <summary>
        /// The synthetic row goes to index 0 with CallfileId -1 and the sum of every period's
        /// VisitCount. For periods with 3 and 5 visits, it shows 8 under the supplied description.
        /// An empty result still gets the row, with a count of 0.
        /// </summary>
        public IList<PeriodVisitsViewModel> GetPeriodAndVisitDetails(string allPeriodsDescription)
        {
            var list = _PeriodVisitsViewModelData.GetViewModelsForUserAndCampaign(
                                                               this.Application.CurrentUser.UserId,
                                                               this.SelectedCampaign.CampaignId,
                                                               true,
															   Application.CurrentUserSettings.IncludeInactiveCampaignsCallfiles);

            var sumCountVisits = list.Sum(vm => vm.VisitCount);
            list.Insert(0, new PeriodVisitsViewModel() { CallfileId = -1, PeriodName = allPeriodsDescription, VisitCount = sumCountVisits, });
            return list;
        }

        public void DrillToVisitList(Callfile selectedCallfile)
        {
            // The static flag on VisitController is cleared before the visit screen is loaded.
            VisitController.ShowCampaignColumn = false;
            this.PeriodView.LoadVisitScreen(selectedCallfile);
        }
    }


}
