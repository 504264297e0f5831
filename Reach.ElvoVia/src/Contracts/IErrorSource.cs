/*
 * Exposes an event for reported errors, carrying ErrorEventArgs.
 */
using System;

namespace Reach.ElvoVia.Contracts
{
    public interface IErrorSource
    {
        event EventHandler<ErrorEventArgs> ErrorReported;
    }
}
