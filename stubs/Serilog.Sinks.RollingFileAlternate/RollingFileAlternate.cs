// Stand-in for Serilog.Sinks.RollingFileAlternate: WriteTo.RollingFileAlternate(logDirectory) writes daily
// rolling log files into that folder through Serilog.Sinks.File; Resource is the library's Android resource class.
using System.IO;
using Serilog.Configuration;

namespace Serilog
{
    public static class RollingFileAlternateLoggerConfigurationExtensions
    {
        public static LoggerConfiguration RollingFileAlternate(this LoggerSinkConfiguration configuration, string logDirectory)
        {
            return configuration.File(Path.Combine(logDirectory, "log-.txt"), rollingInterval: RollingInterval.Day, shared: true);
        }
    }
}

namespace Serilog.Sinks.RollingFileAlternate
{
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
