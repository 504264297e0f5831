/*
 * A minimal MvvmCross view model with one bindable string, which raises change notification only
 * when a new value differs from the current one.
 */
using Cirrious.MvvmCross.ViewModels;

namespace Reach.ElvoVia.ViewModels
{
    public class DummyViewModel : MvxViewModel
    {
        string _helloMessage;

        public DummyViewModel()
        {

        }

        public string HelloMessage
        {
            get
            {
                return _helloMessage;
            }

            set
            {
                var changed = _helloMessage != value;
                _helloMessage = value;
                if (changed)
                {
                    RaisePropertyChanged(() => HelloMessage);
                }
            }
        }
    }
}
