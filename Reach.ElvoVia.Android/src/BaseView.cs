using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace Reach.ElvoVia.Android
{
    /// <summary>
    /// Plain view-model screen without BaseActivity's title bar, background and menu; the
    /// subclass sets its own content.
    /// </summary>
    public abstract class BaseView<TViewModel> : MvxActivity<TViewModel> where TViewModel : class, IMvxViewModel
    {
    }
}
