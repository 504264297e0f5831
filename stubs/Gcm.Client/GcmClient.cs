// Stand-in for the GCM (Google Cloud Messaging) client used by the app's GcmPushMessagingManager: registering an app
// package for a sender gives it a registration id, and the device (a host or a test) delivers a push message, its
// data fields, to the receiver that app package has set.
using System;
using System.Collections.Generic;

namespace Gcm.Client
{
    public static class GcmClient
    {
        static readonly object _lock = new object();
        static readonly Dictionary<(string, string), string> _registrations = new Dictionary<(string, string), string>();
        static readonly Dictionary<string, Action<IDictionary<string, string>>> _receivers = new Dictionary<string, Action<IDictionary<string, string>>>();

        // The registration id of the app package for the sender; the same id on every call for that pair.
        public static string Register(string packageName, string senderId)
        {
            if (string.IsNullOrEmpty(senderId)) throw new ArgumentException("A sender id is needed to register.", nameof(senderId));
            lock (_lock)
            {
                if (!_registrations.TryGetValue((packageName, senderId), out var id))
                    _registrations[(packageName, senderId)] = id = "gcm-" + Guid.NewGuid().ToString("N");
                return id;
            }
        }

        // The app package's receiver of incoming messages; null stops receiving.
        public static void SetReceiver(string packageName, Action<IDictionary<string, string>> receiver)
        {
            lock (_lock)
            {
                if (receiver == null) _receivers.Remove(packageName);
                else _receivers[packageName] = receiver;
            }
        }

        // Host API: the device delivers a push message to the app package, on the caller's thread (as GCM's service
        // thread). False when that package is not receiving.
        public static bool Deliver(string packageName, IDictionary<string, string> data)
        {
            Action<IDictionary<string, string>> receiver;
            lock (_lock) _receivers.TryGetValue(packageName, out receiver);
            if (receiver == null) return false;
            receiver(new Dictionary<string, string>(data));
            return true;
        }
    }
}
