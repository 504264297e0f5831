/*
 * An MvvmCross one-way target binding that pushes a bound string into a TextSwitcher. It keeps the
 * last text it applied in the switcher's Tag and calls SetText only when the new value differs, so
 * repeated updates with the same text do not switch views again.
 */
using Android.Widget;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using System;

namespace Reach.ElvoVia.Android.Bindings
{
    public class TextSwitcherTextTargetBinding : MvxAndroidTargetBinding
    {
        public TextSwitcherTextTargetBinding(TextSwitcher target)
            : base(target)
        {
        }

        /// <summary>
        /// Sets the value impl.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="value">The value.</param>
        protected override void SetValueImpl(object target, object value)
        {
            // The stored target is used rather than the parameter; if it is not a TextSwitcher,
            // the update is dropped.
            var textSwitcher = base.Target as TextSwitcher;
            if (textSwitcher == null)
            {
                return;
            }
            // Any value that is not a string becomes null here.
            string newText = value as string;

            // assuming tag always string
            string currentText = string.Empty;
            // A Tag that is missing or not a Java string counts as empty, so an empty new value is
            // then skipped.
            if (textSwitcher.Tag != null && textSwitcher.Tag as Java.Lang.String != null)
                currentText = textSwitcher.Tag.ToString();

            if (currentText != newText)
            {
                textSwitcher.Tag = new Java.Lang.String(newText);
                textSwitcher.SetText(newText);
            }
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                return MvxBindingMode.OneWay;
            }
        }
    }
}
