/*
 * Gets an orientation lock, or locks and unlocks screen orientation.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IScreen
    {
        IScreenOrientationLock GetOrientationLock();
        void LockOrientation();
        void UnlockOrientation();
    }
}
