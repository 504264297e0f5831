// DroidViewPresenter.cs

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text.Format;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using Reach.ElvoVia.Android;
using System;
using System.Linq;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Shows a view model as a fragment inside a registered content frame when a fragment type is
    /// known for it. Otherwise it falls back to the MvvmCross activity presenter, and it adds
    /// ClearTop for view models marked with ClearTopAttribute.
    /// </summary>
    public class DroidViewPresenter : MvxAndroidViewPresenter
    {
        /// <summary>
        /// Maps view model types to the fragment types that display them.
        /// </summary>
        private readonly IFragmentTypeLookup _fragmentTypeLookup;

        /// <summary>
        /// Null until RegisterFragmentManager is called; until then every show and close goes
        /// through the activity-based base class.
        /// </summary>
        private FragmentManager _fragmentManager;
        private IMvxViewModelLoader _viewModelLoader;
        private int _contentFrameResourceId;

        public DroidViewPresenter(IMvxViewModelLoader viewModelLoader, IFragmentTypeLookup fragmentTypeLookup)
        {
            _fragmentTypeLookup = fragmentTypeLookup;
            _viewModelLoader = viewModelLoader;
        }

        protected override void Show(Intent intent)
        {
            base.Show(intent);
        }

        public override void ChangePresentation(MvxPresentationHint hint)
        {
            base.ChangePresentation(hint);
        }

        protected override Intent CreateIntentForRequest(MvxViewModelRequest request)
        {
            // The attribute must be declared on the view model type itself; passing false skips
            // inherited attributes.
            if (request.ViewModelType.GetCustomAttributes(typeof(ClearTopAttribute), false).Any())
            {
                // Builds the intent through the registered request translator, then adds ClearTop
                // so the activities above an existing instance are finished.
                var intent = Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request);
                intent.AddFlags(ActivityFlags.ClearTop);
                return intent;
            }

            return base.CreateIntentForRequest(request);
        }

        /// <summary>
        /// Must be called before fragment navigation can work; contentFrameResourceId is the
        /// container whose fragment is replaced.
        /// </summary>
        public void RegisterFragmentManager(FragmentManager fragmentManager, int contentFrameResourceId,
                                            IMvxFragmentView initialFragment = null)
        {
            _fragmentManager = fragmentManager;
            _contentFrameResourceId = contentFrameResourceId;
            // The initial fragment is not added to the back stack, so pressing back does not
            // return to an empty frame.
            if (initialFragment != null)
                ShowFragment(initialFragment, false);
        }

        public override void Show(MvxViewModelRequest request)
        {
            Type fragmentType;
            if (_fragmentManager != null && _fragmentTypeLookup.TryGetFragmentType(request.ViewModelType, out fragmentType))
            {
                // The fragment type must have a parameterless constructor, and its view model is
                // loaded without saved state.
                var fragment = (IMvxFragmentView)Activator.CreateInstance(fragmentType);
                fragment.ViewModel = _viewModelLoader.LoadViewModel(request, null);
                ShowFragment(fragment, true);
                return;
            }

            base.Show(request);
        }

        private void ShowFragment(IMvxFragmentView fragment, bool addToBackStack)
        {
            var transaction = _fragmentManager.BeginTransaction();
            if (addToBackStack)
            {
                // The back stack entry is named after the fragment's class.
                transaction.AddToBackStack(fragment.GetType().Name);
            }
            // Replace removes whatever fragment the frame currently holds.
            transaction.Replace(_contentFrameResourceId, fragment.ToFragment()).Commit();
        }

        public override void Close(IMvxViewModel viewModel)
        {
            if (_fragmentManager != null)
            {
                // The frame's fragment is popped only when it belongs to the view model being
                // closed; anything else goes to the base close.
                var currentFragment = _fragmentManager.FindFragmentById(_contentFrameResourceId) as IMvxFragmentView;
                if (currentFragment != null && currentFragment.ViewModel == viewModel)
                {
                    // Pops synchronously, so the previous fragment is back in the frame before
                    // this returns.
                    _fragmentManager.PopBackStackImmediate();
                    return;
                }
            }

            base.Close(viewModel);
        }
    }
}
