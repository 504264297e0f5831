/*
 * Holds an application version, its public setup location and whether installing it is mandatory;
 * the preserve attribute keeps every member through Android linking.
 */
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class ApplicationDetail
    {
        public string ApplicationVersion { get; set; }
        public string PublicApplicationSetupUrl { get; set; }
        public bool MandatoryInstall { get; set; }

        public ApplicationDetail()
        {}
        public ApplicationDetail(string version, string setupUrl, bool mandatoryInstall)
        {
            ApplicationVersion = version;
            PublicApplicationSetupUrl = setupUrl;
            MandatoryInstall = mandatoryInstall;
        }
    }
}
