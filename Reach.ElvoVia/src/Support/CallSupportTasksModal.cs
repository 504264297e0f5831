using Cirrious.CrossCore.Core;
using Reach.ElvoVia.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace Reach.ElvoVia.Support
{
    /// <summary>
    /// Sends the stored error details to the server in the background when the user asks for
    /// support.
    /// </summary>
    public abstract class CallSupportTasksModal : MvxMainThreadDispatchingObject, ICallSupportTasksModal
    {
        readonly ISupportTasks _supportTasks;

        public CallSupportTasksModal(ISupportTasks supportTasks)
        {
            _supportTasks = supportTasks;
        }

        public void UploadErrorToWebserver()
        {
            /* Start up a thread to do this.. This code should not be accessed many times so should not 
             * hit performance at all running on a new thread 
             * and it saves returning the input and output to calling code, and that would only be required in testing. 
             */
            Task.Run(() => _supportTasks.PostDeviceFilesToWebserver(ErrorMessage, ErrorStackTrace, CancellationToken.None));
        }

        /// <summary>
        /// Write-only from outside; both values are read when UploadErrorToWebserver runs, so set
        /// them before calling it.
        /// </summary>
        public string ErrorMessage { private get; set; }

        public string ErrorStackTrace { private get; set; }
    }
}
