/*
 * Yes/no dialog with write-only message text and two commands.
 */
using System.Windows.Input;

namespace Reach.ElvoVia.Contracts
{
    public interface IYesNoModal : IModal
    {
        string MessageText { set; }
        ICommand YesCommand { get; set; }
        ICommand NoCommand { get; set; }
    }
}
