/*
 * Holds one validation message tied to a property name, a rule and a level. Each setter raises a
 * property-changed notification only when its value really changes.
 */
using Cirrious.MvvmCross.ViewModels;

namespace Reach.ElvoVia.ViewModels.Validation
{
    public class ValidationIndicator : MvxViewModel
    {
        private string _PropertyName;
        public string PropertyName
        {
            get { return _PropertyName; }
            set
            {
                // The old and new values are compared before storing, so assigning the same value
                // again raises nothing. Every setter below repeats this pattern.
                var changed = _PropertyName != value;
                _PropertyName = value;
                if (changed)
                    RaisePropertyChanged(() => PropertyName);
            }
        }
        
        private ValidationRuleNames _RuleName;
        public ValidationRuleNames RuleName
        {
            get { return _RuleName; }
            set
            {
                var changed = _RuleName != value;
                _RuleName = value;
                if (changed)
                    RaisePropertyChanged(() => RuleName);
            }
        }
        
        private string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                // For strings, != compares text, so assigning an equal but separate string raises
                // no notification.
                var changed = _Message != value;
                _Message = value;
                if (changed)
                    RaisePropertyChanged(() => Message);
            }
        }

        private ValidationLevel _level;
        public ValidationLevel Level
        {
            get { return _level; }
            set
            {
                var changed = _level != value;
                _level = value;
                if (changed)
                    RaisePropertyChanged(() => Level);
            }
        }
    }
}
