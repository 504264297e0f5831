using System;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.Contracts
{
    public interface IEventLog
    {
        void LogException(Exception exception, string message);
        /// <summary>
        /// Log takes a message template plus property values, in the style of Serilog.
        /// </summary>
        void Log(EventSeverity severity, string messageTemplate, params object[] propertyValues);
    }
}
