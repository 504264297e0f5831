/*
 * Base contract for dialogs that can be shown and closed.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IModal
    {
        void Show();

        void Close();
    }
}
