/*
 * Writes error, information and warning entries, each from a format string and arguments.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface ILogger
    {
        void WriteError(string format, params object[] args);

        void WriteInformation(string format, params object[] args);

        void WriteWarning(string format, params object[] args);
    }
}
