/*
 * Passes each WriteError, WriteInformation and WriteWarning call to the private Write with its
 * severity; Write formats the text with string.Format and hands it to the injected IEventLog.
 */
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// ILogger over the event log: the format is filled first, then written as plain text.
    /// </summary>
    public class EventLogLogger : ILogger
    {
        private readonly IEventLog _EventLog;

        public EventLogLogger(IEventLog eventLog)
        {
            _EventLog = eventLog;
        }

        public void WriteError(string format, params object[] args)
        {
            Write(EventSeverity.Error, format, args);
        }

        public void WriteInformation(string format, params object[] args)
        {
            Write(EventSeverity.InformationOnly, format, args);
        }

        public void WriteWarning(string format, params object[] args)
        {
            Write(EventSeverity.Warning, format, args);
        }

        private void Write(EventSeverity severity, string format, object[] args)
        {
            // The finished text is the sole value of a fixed "{Message:l}" template, so braces
            // left in it are not read as template holes a second time. Serilog's :l format writes
            // a string without quotes.
            _EventLog.Log(severity, "{Message:l}", string.Format(format, args));
        }
    }
}
