/*
 * Groups a user's id, database content, named log files and an error message with its stack trace
 * into one object.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class ApplicationFiles
    {
        public int UserId { get; set; }
        public string DbContent { get; set; }
        public IList<ApplicationLogFile> LogFiles { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorStackTrace { get; set; }
    }
}
