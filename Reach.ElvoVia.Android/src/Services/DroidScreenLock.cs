using Android.App;
using Reach.ElvoVia.Contracts;
using System;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Object to help with locking and unlocking the current orientation of the screen
    /// </summary>
    public class DroidScreenLock : IScreenOrientationLock, IDisposable
    {
        private Activity _CurrentTopActivity;
        
        private Action _Lock;
        
        private Action _Unlock;

        /// <summary>
        /// Initializes a new instance of the <see cref="DroidScreenLock"/> class.
        /// </summary>
        /// <param name="currentTopActivity">The current top activity.</param>
        /// <param name="lockCallback">The lock callback.</param>
        /// <param name="unlockCallback">The unlock callback.</param>
        public DroidScreenLock(Activity currentTopActivity, Action lockCallback, Action unlockCallback)
        {
            _CurrentTopActivity = currentTopActivity;
            _Lock = lockCallback;
            _Unlock = unlockCallback;

            // Locking happens in the constructor, so the lock holds from creation until Dispose.
            _Lock();
        }

        /// <summary>
        /// Frees, releases, or resets unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The activity reference is dropped even if the unlock callback throws. The exception
            // still reaches the caller.
            try
            {
                this.Unlock();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                _CurrentTopActivity = null;
            }
        }

        private void Unlock()
        {
            // Calling Dispose again runs the unlock callback again.
            _Unlock();
        }
    }
}
