/*
 * Styles the home screen's three main buttons orange. On devices RenderingHelper reports as having
 * a large screen height, it adds 20 dp bottom margins under two of those buttons.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.View;
using Android.Content.PM;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "BelreVan")]
    public class HomeView : BaseMvvmActivity<HomeViewModel>, IHomeView
    {
        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.HomeView);
        }

        public void LoadView()
        {
            // Get the buttons
            var accessRecentInformationButton = FindViewById<Button>(Resource.Id.accessRecentInformationButton);
            var visitResultsUploadButton = FindViewById<Button>(Resource.Id.visitResultsUploadButton);
            var acceptFlexVisitsButton = FindViewById<Button>(Resource.Id.acceptFlexVisitsButton);

            StyleHelper.StyleOrange(accessRecentInformationButton, this);
            StyleHelper.StyleOrange(visitResultsUploadButton, this);
            StyleHelper.StyleOrange(acceptFlexVisitsButton, this);

            if (RenderingHelper.LargeScreenHeight)
            {
                // These casts assume the buttons' parent layouts give them margin layout params.
                // The margins are changed in place on those objects.
                var acceptFlexVisitsButtonLayout =
                    (ViewGroup.MarginLayoutParams)acceptFlexVisitsButton.LayoutParameters;

                var accessRecentInformationButtonLayout =
                    (ViewGroup.MarginLayoutParams)accessRecentInformationButton.LayoutParameters;
                
                acceptFlexVisitsButtonLayout.BottomMargin = RenderingHelper.ConvertDpToPixels(20);
                accessRecentInformationButtonLayout.BottomMargin = RenderingHelper.ConvertDpToPixels(20);
            }
        }
    }
}
