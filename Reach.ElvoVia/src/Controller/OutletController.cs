/*
 * Drives an outlet detail screen whose view reads OutletDetails for the outlet id held in
 * SelectedOutletId. Details come first from OutletViewModelData. If that finds nothing, they are
 * rebuilt from the unassigned visits held by the visits view-model data resolved in the
 * constructor. The result is cached on first read, so SelectedOutletId must be set before the view
 * asks for details.
 */
using System;
using System.Linq;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;

namespace Reach.ElvoVia.Controller
{

    public class OutletController : BaseViewController
    {

        IVisitsViewModelData _VisitsViewModelData = null;
        OutletViewModel _outletDetails = null;

        #region Local Properties
        public IOutletView OutletView { get; set; }
        public Int32 SelectedOutletId { get; set; }
        #endregion


        #region Constructors
        public OutletController(IRestApi restApi)
        {
            _RestApi = restApi;
            _VisitsViewModelData = Mvx.Resolve<IVisitsViewModelData>();
        }
        #endregion

        protected override IView View { get { return OutletView; } }

        public void Load()
        {
            OutletView.LoadView();
        }


        /// <summary>
        /// This is loaded lazily and cached, so a later change to SelectedOutletId does not reload
        /// it. Once the fallback has run it is never null, because the fallback returns at least an
        /// empty model.
        /// </summary>
        public OutletViewModel OutletDetails
        {
            get
            {
                if (_outletDetails == null)
                {
                    _outletDetails = OutletViewModelData.GetOutletDetails(SelectedOutletId);
                    if (_outletDetails == null)
                    {
                        _outletDetails = GetOutletFromUnassignedVisitsCollection();
                    }
                }
                return _outletDetails;
            }
        }

        public void BackButtonClicked()
        {
            OutletView.CloseView();
        }

        /// <summary>
        /// Builds an outlet from the first unassigned visit whose OutletId matches, copying its
        /// name and address fields. If there is no unassigned visits list, or no visit matches, it
        /// returns a blank OutletViewModel.
        /// </summary>
        private OutletViewModel GetOutletFromUnassignedVisitsCollection()
        {

            OutletViewModel outlet = new OutletViewModel();
            if (_VisitsViewModelData.UnassignedVisitsViewModels == null)
            {
                return outlet;
            }

            var source = _VisitsViewModelData.UnassignedVisitsViewModels.FirstOrDefault((vvm) => vvm.OutletId == this.SelectedOutletId);
            if (source != null)
            {
                outlet.OutletId = SelectedOutletId;
                outlet.BuildingName = source.BuildingName;
                outlet.ChainRefExternal = source.ChainRefExternal;
                outlet.Country = source.Country;
                outlet.County = source.County;
                outlet.NumberAndStreet = source.NumberAndStreet;
                outlet.OutletName = source.OutletName;
                outlet.Postcode = source.Postcode;
                outlet.Town = source.Town;
                outlet.UnitFloorNo = source.UnitFloorNo;
            }
            return outlet;
        }
    }


}
