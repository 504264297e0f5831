/*
 * Shows the details of one outlet, with OutletController supplying the data and handling the back
 * button. The outlet id arrives in the launching intent under OutletIdIntentKey. It is copied into
 * the controller when the base class reads ActivityTitle while building the title, before OnCreate
 * hands the controller this view and asks it to load. LoadView then styles the labels and fills
 * them from OutletDetails.
 */
using Android.App;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Controller;
using System;
using System.Linq;

namespace Reach.ElvoVia.Android
{
  [Activity (Label = "BelreVan")]
  public class OutletActivity : BaseActivity, IOutletView
  {
    /// <summary>
    /// Built through the MvvmCross container when the activity object is created, so it exists
    /// before OnCreate and before any title lookup.
    /// </summary>
    private readonly OutletController _outletController = Mvx.IocConstruct<OutletController>();
  
    protected override void ShowContentView()
    {
      SetContentView(Resource.Layout.OutletView);
    }

    protected override string ActivityTitle 
    {
      get
      {
        // Reading the title has a side effect: it sets the controller's selected outlet id from
        // the intent and then reads the name from OutletDetails; without the extra the controller
        // keeps whatever id it already had.
        if (Intent.HasExtra(OutletIdIntentKey))
        {
            _outletController.SelectedOutletId = (int)Intent.Extras.Get(OutletIdIntentKey);
        }

        return _outletController.OutletDetails.OutletName;
      }
    }

    protected override BaseViewController ViewController
    {
      get { return _outletController; }
    }

    /// <summary>
    /// Key for the outlet id extra that ActivityTitle reads from the intent.
    /// </summary>
    internal static string OutletIdIntentKey = "Reach.ElvoVia.Android.OutletActivity.OutletId";

    public void LoadView() 
    {
      TextView outletName = FindViewById<TextView> (Resource.Id.txtOutletName);
      TextView outletAddressStreet = FindViewById<TextView> (Resource.Id.txtOutletAddressStreet);
      TextView outletAddressTownCounty = FindViewById<TextView> (Resource.Id.txtOutletAddressTownCounty);
      TextView outletCountryPostcode = FindViewById<TextView> (Resource.Id.txtOutletCountryPostcode);
      TextView outletCountryCode = FindViewById<TextView> (Resource.Id.txtOutletCountryCode);
      TextView outletChainDetails = FindViewById<TextView> (Resource.Id.txtOutletChainDetails);
      TextView outletDataRef = FindViewById<TextView> (Resource.Id.txtOutletDataRef);
      Button btnBack = FindViewById<Button> (Resource.Id.btnBackToPrevious);
      TextView chainName = FindViewById<TextView> (Resource.Id.txtOutletChainName);

      Typeface typeface = RenderingHelper.ApplicationTypeface (this.Assets);

      // The outlet name gets the larger 15 size in the app typeface, bold; every address and
      // reference label uses 11.
      StyleHelper.SetStyle (outletName, this, 15f);
      outletName.SetTypeface (typeface, TypefaceStyle.Bold);

      StyleHelper.SetStyle (outletAddressStreet, this, 11f);
      StyleHelper.SetStyle (outletAddressTownCounty, this, 11f);
      StyleHelper.SetStyle (outletCountryPostcode, this, 11f);
      StyleHelper.SetStyle (outletCountryCode, this, 11f);
      StyleHelper.SetStyle (outletChainDetails, this, 11f);
      StyleHelper.SetStyle (outletDataRef, this, 11f);

      StyleHelper.StylePurple (btnBack, this, 15f, true);

      outletName.Text = _outletController.OutletDetails.OutletName;
      outletAddressStreet.Text = _outletController.OutletDetails.OutletAddressStreet;
      outletAddressTownCounty.Text = _outletController.OutletDetails.OutletAddressTownCounty;
      outletCountryPostcode.Text = _outletController.OutletDetails.Postcode;
      outletCountryCode.Text = _outletController.OutletDetails.Country;
      // These three labels put the value into a format string resource, so the resource text
      // decides the surrounding wording and where the value appears.
      outletChainDetails.Text = string.Format (Resources.GetString (Resource.String.OutletDetails_ChainExternalRef), _outletController.OutletDetails.ChainRefExternal);
      outletDataRef.Text = string.Format (Resources.GetString (Resource.String.OutletDetails_ExternalRef), _outletController.OutletDetails.OutletId);
      chainName.Text = string.Format (Resources.GetString (Resource.String.OutletDetails_Chain), _outletController.OutletDetails.Chain);

      btnBack.Click += BackButtonClick;
    }

    public void CloseView()
    {
      Finish ();
    }

    protected override void OnCreate(global::Android.OS.Bundle bundle) 
    {
      // The base OnCreate runs first so the layout and title are in place, and the view is
      // assigned before Load so the controller already has this activity when loading starts.
      OnCreate (bundle, false);

      // Setup the controller
      _outletController.OutletView = this;

      // Request outlet data from the controller
      _outletController.Load ();
    }

    private void BackButtonClick (object sender, EventArgs args)
    {
      // Back is handed to the controller rather than finishing here; CloseView is the call that
      // ends the activity.
      _outletController.BackButtonClicked ();
    }
  }
}
