/*
 * Loads the home, settings, login and about screens, and locks or unlocks screen orientation.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IView
    {
        void LoadHomeScreen();
        void LoadSettingsScreen();
        void LoadLoginScreen();
        void LoadAboutScreen();
        void LockScreenOrientation();
        void UnlockScreenOrientation();
    }
}
