using Android.App;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;

namespace Reach.ElvoVia.Android
{
  [Activity(Label = "BelreVan")]
  public abstract class BasePopupActivity : BaseActivity
  {
    /// <summary>
    /// Popups request the custom title feature, which, like any window feature, has to be requested
    /// before the content view is set.
    /// </summary>
    protected override bool CreateTitle()
    {
      // Popups use a custom title instead of the action bar
      return RequestWindowFeature(WindowFeatures.CustomTitle);
    }
    
    protected override void CustomiseTitle()
    {
      // Load the actions bar layout into the page (stops us having to manually manage navigation buttons across both iOS and Android)
      this.Window.SetFeatureInt(WindowFeatures.CustomTitle, Resource.Layout.ActionBarView);

      // Set the title text and add it to the action bar
      TextView title = FindViewById<TextView>(Reach.ElvoVia.Android.Resource.Id.txtDetails);
      StyleHelper.SetTitleBarStyle(title, this);
      title.Text = ActivityTitle;
    }
  }
}
