using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Reach.ElvoVia.Android.Controls
{
    /// <summary>
    /// Custom implementation of an Android Edit Text with Error functionality with the support of Xamarin.
    /// Resolves an issue with the Xamarin Error/SetError functionality when not called in the UI Thread.
    /// </summary>
    public class EditText : global::Android.Widget.EditText
    {
        #region Fields

        private string _errorText;

        #endregion

        #region Constructors

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public EditText(Context context)
            : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Wrapper for the base functionalities of the Android Edit Text Error. Stores the error text as well as
        /// resolving the UI thread issue.
        /// </summary>
        public string ErrorText
        {
            // Returns the last value set, even when it was empty and no error was shown.
            get
            {
                return _errorText;
            }
            set
            {
                // Stored before the check, so an empty value is remembered but leaves any earlier
                // error marker in place.
                _errorText = value;

                // Important: We cannot set the Error icon if EditText is empty or it will crash. The exception is: 
                // java.lang.IndexOutOfBoundsException: setSpan (0 ... 0) ends beyond length 0
                if (!string.IsNullOrEmpty(_errorText))
                {
                    // Since our Error message must appear always after field validation and on the UI thread, we can ensure our user is focused on the issue
                    RequestFocus();

                    // A null drawable shows the error text without a custom icon.
                    SetError(_errorText, null);

                    // We also set the xamarin error property to reflect an event change in the rendering of the object
                    Error = _errorText;
                }
            }
        }

        #endregion
    }
}
