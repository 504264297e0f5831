/*
 * Shows the sync screen and styles its progress text, cancel button and busy status text once
 * creation finishes. Back runs the view model's home command only when it can execute.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.Contracts.View;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    [Activity(Label = "Contoso And Fabrikam's Tactical App")]
    public class SyncView : BaseMvvmActivity<SyncViewModel>, ISyncView
    {
        #region Lifecycle Methods

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
        }

        protected override void ShowContentView()
        {
            SetContentView(Resource.Layout.sync);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Runs after base.OnCreate, since FindViewById returns null until a layout is set.
            LoadView();
        }

        #endregion

        public void LoadView()
        {
            StyleHelper.SetStyle(SyncUploadProgressTextbox, this, 14f);
            StyleHelper.StylePurple(CancelSyncButton, this, 14f, true);
            // Found once and kept, whereas the other two views are looked up on each access.
            BusyStatusText = FindViewById<TextView>(Resource.Id.BusyStatusText);
            StyleHelper.SetStyle(BusyStatusText, this, 20f);
        }

        private Button CancelSyncButton
        {
            get { return FindViewById<Button>(Resource.Id.CancelSyncButton); }
        }

        private TextView SyncUploadProgressTextbox
        {
            get { return FindViewById<TextView>(Resource.Id.SyncProgressText); }
        }

        private TextView BusyStatusText { get; set; }

        public override void OnBackPressed()
        {
            // When the command cannot execute, back does nothing, because base.OnBackPressed is
            // never called.
            if (ViewModel.HomeMenuCommand.CanExecute(null))
            {
                ViewModel.HomeMenuCommand.Execute(null);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
