/*
 * States of a long-running operation: idle, running, or finished either way.
 */
namespace Reach.ElvoVia.Contracts
{
    public enum BusyStatus
    {
        NotStarted,
        Busy,
        CompletedSuccessfully,
        CompletedUnsuccessfully
    }
}
