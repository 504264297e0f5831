/*
 * Two exception types that SyncManager.ExecuteSyncOperation maps to the NoConnection and
 * UserPostCodeInvalid sync codes.
 */
using System;

namespace Reach.ElvoVia.Sync
{

    public class CannotConnectToServiceException : Exception
    {
        public CannotConnectToServiceException(string message) : base(message) { }
    }

    public class NotAcceptableException : Exception
    {
        public NotAcceptableException(string message) : base(message) { }
    }
}
