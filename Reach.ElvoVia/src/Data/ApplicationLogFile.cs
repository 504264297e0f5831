/*
 * Pairs one log file's name with its text content.
 */
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class ApplicationLogFile
    {
        public string Name { get; set; }
        public string Content { get; set; }
    }
}
