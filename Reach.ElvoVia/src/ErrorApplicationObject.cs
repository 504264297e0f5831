/*
 * Relays reported error messages to ErrorReported subscribers and always raises the event on the
 * main thread.
 */
using System;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Platform;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia
{
    public class ErrorApplicationObject
        : MvxMainThreadDispatchingObject, IErrorReporter, IErrorSource
    {
        public void ReportError(string error)
        {
            if (ErrorReported == null)
                return;

            InvokeOnMainThread(() =>
                {
                    // Read again inside the dispatched action because subscribers may have changed
                    // between the first check and the main-thread run.
                    var handler = ErrorReported;
                    if (handler != null) handler(this, new ErrorEventArgs(error));
                });
        }

        public event EventHandler<ErrorEventArgs> ErrorReported;
    }
}
