using System;

namespace Reach.ElvoVia.Contracts
{
    /// <summary>
    /// Holds the screen orientation locked until disposed.
    /// </summary>
    public interface IScreenOrientationLock : IDisposable
    {
    }
}
