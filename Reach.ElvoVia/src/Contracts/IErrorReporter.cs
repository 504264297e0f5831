/*
 * Reports a single error given as a string.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IErrorReporter
    {
        void ReportError(string error);
    }
}
