/*
 * Sub-screen that asks for a numeric code and returns true through ReturnResult when the code
 * matches a value computed from today's date. A wrong code shows an alert and keeps the screen
 * open. Cancel returns false as the base default. The entered PinCode survives state save and
 * restore through the bundle.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.ViewModels
{
    public class UnlockCodeViewModel : BaseSubViewModel<bool>
    {
        private string _PinCode;

        public UnlockCodeViewModel(ViewModelContext vmContext) : base(vmContext)
        {
        }

        public string PinCode
        {
			get { return _PinCode; }
            set
            {
                var changed = _PinCode != value;
                _PinCode = value;
                if (changed)
                {
                    RaisePropertyChanged(() => PinCode);
                }
            }
        }

        public System.Windows.Input.ICommand ValidatePinCommand
        {
            // Every read builds a new command instance.
            get { return new MvxCommand(ValidatePin); }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get { return new MvxCommand(Cancel); }
        }

        void ValidatePin()
        {
            var modal = Context.ModalProvider;
            if (IsValidUnlockCode(PinCode))
            {
                modal.GetAlertModal(GetLocalisedString("ValidCode"), null).Show();
                ReturnResult(true);
            }
            else
            {
                modal.GetAlertModal(GetLocalisedString("InvalidCode"), null).Show();
            }
        }

        public bool IsValidUnlockCode(string userEnteredKey)
        {
            var results = 0;
            // The seed joins the two-digit day, the two-digit month and the year, then parses the
            // result as an int, so a leading zero in the day is lost. The expected code therefore
            // changes each day and follows the device's local date.
            int seed = int.Parse(DateTime.Now.Day.ToString("00") + DateTime.Now.Month.ToString("00") + DateTime.Now.Year);
            results = GetRandomNumber(seed);
            bool result = false;
            int enteredKey;
            // Null, empty or non-numeric input, or a number outside the int range, gives false
            // without throwing.
            if (!string.IsNullOrEmpty(userEnteredKey) && int.TryParse(userEnteredKey, out enteredKey))
            {
                if (enteredKey == results)
                    result = true;
            }
            return result;
        }

        private int GetRandomNumber(int seed)
        {
            // Everything is integer arithmetic except the root taken with Math.Pow using exponent
            // 1f/3. Its result is truncated by the int cast before the next step.
            int resultA = ((int)Math.Pow((int)Math.Pow(((seed + 35326) / 2413) * (seed / 132128), 1f / 3) + 726, 2) + 3275 - 36845) * 5;
            int resultB = seed / 10000;
            resultB = (resultB + 43) * 4;
            return resultA + resultB + seed;
        }


        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Data["PinCode"] = _PinCode;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // Writes the field directly instead of going through the setter, so restoring raises
            // no PinCode change notification.
            _PinCode = state.Data["PinCode"];
            base.ReloadFromBundle(state);
        }
    }
}
