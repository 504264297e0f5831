/*
 * Forwards the app's events and exceptions to an injected Serilog logger, mapping each
 * EventSeverity to a LogEventLevel. Log passes its message on as a template with its parameters as
 * the values. LogException writes at Error with the exception attached.
 */
using System;
using Reach.ElvoVia.Contracts;
using Serilog.Events;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// Writes the app's events to a Serilog logger; messages are Serilog message templates.
    /// </summary>
    public class SerilogEventLog : IEventLog
    {
        private readonly Serilog.ILogger _Logger;

        public SerilogEventLog(Serilog.ILogger logger)
        {
            _Logger = logger;
        }

        public void Log(EventSeverity eventSeverity, string eventMessage, params object[] parameters)
        {
            _Logger.Write(ToLogEventLevel(eventSeverity), eventMessage, parameters);
        }

        public void LogException(Exception exception, string additionalInformation)
        {
            // additionalInformation is itself taken as a message template, with no values
            // supplied.
            _Logger.Error(exception, additionalInformation);
        }

        private static LogEventLevel ToLogEventLevel(EventSeverity eventSeverity)
        {
            switch (eventSeverity)
            {
                case EventSeverity.Warning:
                    return LogEventLevel.Warning;
                case EventSeverity.Error:
                    return LogEventLevel.Error;
                case EventSeverity.Debug:
                    return LogEventLevel.Debug;
                // Every other severity, InformationOnly among them, is written at Information.
                default:
                    return LogEventLevel.Information;
            }
        }
    }
}
