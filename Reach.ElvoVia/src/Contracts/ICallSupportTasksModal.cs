/*
 * Takes write-only error text and stack trace and can upload an error.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface ICallSupportTasksModal
    {
        void UploadErrorToWebserver();
        string ErrorMessage { set; }
        string ErrorStackTrace { set; }
    }
}
