/*
 * Error dialog with message text, OK and upload-error commands, plus the support-task members.
 */
using System.Windows.Input;

namespace Reach.ElvoVia.Contracts
{
    public interface IOnErrorModal : IModal, ICallSupportTasksModal
    {
        string MessageText { set; }
        ICommand OkCommand { get; set; }
        ICommand UploadErrorCommand { get; set; }
    }
}
