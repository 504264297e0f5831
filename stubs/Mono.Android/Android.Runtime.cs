// Stand-in for Xamarin.Android's Android.Runtime: handle ownership, the unhandled-exception hook and the resource id updater.
using System;
using System.Reflection;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        // Raised on the UI thread for an exception no app code caught; Handled = true keeps the process alive.
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static bool Raise(Exception e)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null) return false;
            var args = new RaiseThrowableEventArgs(e);
            handler(null, args);
            return args.Handled;
        }

        internal static void Reset() => UnhandledExceptionRaiser = null;
    }

    public static class ResourceIdManager
    {
        static bool _done;

        // Calls the app's Resource.UpdateIdValues once, which copies the app's ids into the library Resource classes.
        public static void UpdateIdValues()
        {
            var type = Android.Content.Res.AppResources.ResourceClass;
            if (_done || type == null) return;
            _done = true;
            type.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
        }
    }
}
