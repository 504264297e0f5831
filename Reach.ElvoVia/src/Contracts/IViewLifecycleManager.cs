namespace Reach.ElvoVia.Contracts
{
    /// <summary>
    /// Platform-neutral contract of the service that follows the app's views through their lifecycle.
    /// </summary>
    public interface IViewLifecycleManager
    {
    }
}
