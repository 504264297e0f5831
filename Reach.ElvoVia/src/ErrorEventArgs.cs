/*
 * Event data carrying one error message, fixed at construction and readable by handlers.
 */
using System;

namespace Reach.ElvoVia
{
    #region Public Classes

    public class ErrorEventArgs : EventArgs
    {
        #region Properties

        public string Message { get; private set; }

        #endregion Properties

        #region Methods

        public ErrorEventArgs(string message)
        {
            // Stored as given; null or empty messages are not rejected.
            Message = message;
        }

        #endregion Methods
    }

    #endregion Public Classes
}
