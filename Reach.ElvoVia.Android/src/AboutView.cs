using Android.App;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    /// <summary>
    /// About screen: version number, version name and server, all bound to AboutViewModel.
    /// </summary>
    [Activity(Label = "BelreVan")]
    public class AboutView : BaseMvvmActivity<AboutViewModel>
    {
        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.AboutView);
        }
    }
}
