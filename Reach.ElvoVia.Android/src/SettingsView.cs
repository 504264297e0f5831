/*
 * Builds the settings dialog. It swaps in a custom title bar whose text is bound to
 * SettingsViewModel.Title, and registers this activity's FragmentManager with the app's view
 * presenter so fragments go into settingsFragmentContainer. It also styles the data-saver checkbox
 * and the three buttons.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Reach.ElvoVia.ViewModels;
using Reach.ElvoVia.Android.Services;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.CrossCore;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.View;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "Settings", Theme = "@style/DialogStyle")]
    public class SettingsView : BaseMvvmActivity<SettingsViewModel>, ISettingsView
    {
        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.SettingsView);
        }

        protected override bool CreateTitle()
        {
            // Asks for the custom title feature, which CustomiseTitle then fills with the TitleBar
            // layout.
            return this.RequestWindowFeature(global::Android.Views.WindowFeatures.CustomTitle);
        }

        protected override void CustomiseTitle()
        {
            this.Window.SetFeatureInt(global::Android.Views.WindowFeatures.CustomTitle, Resource.Layout.TitleBar);
            var title = FindViewById<TextView>(Resource.Id.titleText);
            StyleHelper.SetTitleBarStyle(title, this);

            // The binding from the title's Text to the view model's Title takes effect only when
            // Apply is called.
            var set = this.CreateBindingSet<SettingsView, SettingsViewModel>();
            set.Bind(title).For(v => v.Text).To(vm => vm.Title);
            set.Apply();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The cast holds because Setup registers a DroidViewPresenter instance as the
            // IMvxAndroidViewPresenter singleton.
            var viewPresenter = Mvx.Resolve<IMvxAndroidViewPresenter>();
            ((DroidViewPresenter)viewPresenter).RegisterFragmentManager(this.FragmentManager, Resource.Id.settingsFragmentContainer, null);

            LoadView();
        }

        public void LoadView()
        {
            // The checkbox is styled at 11, and the three buttons purple at 15.
            CheckBox dataSaverCheckBox = FindViewById<CheckBox>(Resource.Id.settingsDataSaverCheckbox);
            Button resetPasswordButton = FindViewById<Button>(Resource.Id.settingsResetPasswordButton);
            Button unlockCodeButton = FindViewById<Button>(Resource.Id.settingsUnlockCodeButton);
            Button signOutButton = FindViewById<Button>(Resource.Id.settingsLogoutButton);

            StyleHelper.SetDrawableImageAndStyle(dataSaverCheckBox, this, 11f);
            StyleHelper.StylePurple(resetPasswordButton, this, 15f, true);
            StyleHelper.StylePurple(unlockCodeButton, this, 15f, true);
            StyleHelper.StylePurple(signOutButton, this, 15f, true);
        }
    }
}
