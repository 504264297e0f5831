/*
 * Fragment for the unlock-code screen. It makes sure a view model exists, inflates its layout with
 * MvvmCross binding, and then applies the shared styles to the label, the two buttons and the text
 * box.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Reach.ElvoVia.Android.Styles;
using Reach.ElvoVia.ViewModels;

namespace Reach.ElvoVia.Android
{
    public class UnlockCodeView : MvxFragment<UnlockCodeViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Constructs a view model through IoC when none was supplied, so the bindings in the
            // inflated layout have a source.
            if (ViewModel == null)
            {
                ViewModel = Mvx.IocConstruct<UnlockCodeViewModel>();
            }

            // Inflated with no parent container, so the returned view gets no layout params from
            // one.
            var view = this.BindingInflate(Resource.Layout.UnlockCodeView, null);

            // Bind controls in the view for additional personalization.
            var label = view.FindViewById<TextView>(Resource.Id.unlockCodeViewText);
            var resendUnclockCodeButton = view.FindViewById<Button>(Resource.Id.resendUnlockCodeButton);
            var submitUnlockCodeButton = view.FindViewById<Button>(Resource.Id.submitUnlockCodeButton);
            var unlockCodeTextBox = view.FindViewById<EditText>(Resource.Id.unlockCodeTextBox);

            StyleHelper.SetStyle(label, Activity, 11f);
            StyleHelper.StylePurple(resendUnclockCodeButton, Activity, 15f, true);
            StyleHelper.StylePurple(submitUnlockCodeButton, Activity, 15f, true);
            StyleHelper.SetBackgroundAndText(unlockCodeTextBox, 11f);

            return view;
        }
    }
}
