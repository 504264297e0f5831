/*
 * Modal with write-only message text and an OK command.
 */
using System.Windows.Input;

namespace Reach.ElvoVia.Contracts
{
    public interface IAlertModal : IModal
    {
        string MessageText { set; }
        ICommand OkCommand { get; set; }
    }
}
