// Stand-in for Xamarin Insights, the crash reporting service MainApp starts and reports to: there is no service on
// this machine, so the calls have no effect and there is never a pending crash report.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity { Critical }

        public static event EventHandler<bool> HasPendingCrashReport;

        public static void Initialize(string apiKey, Context appContext, bool blocking = true) { }

        public static Task PurgePendingCrashReports() => Task.CompletedTask;

        public static void Identify(string uid, IDictionary<string, string> table) { }

        public static void Report(Exception exception, IDictionary<string, string> extraData, Severity warningLevel) { }
    }
}
