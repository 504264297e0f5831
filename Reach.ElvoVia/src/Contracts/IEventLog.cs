/*
 * Logs an exception with extra text, or a message with a severity and parameters.
 */
using System;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Contracts
{
    public interface IEventLog
    {
        void LogException(Exception exception, string additionalInformation);
        void Log(EventSeverity eventSeverity, string eventMessage, params object[] parameters);
    }
}
