/*
 * Moves the app to the home, settings, login, about or work-allocation screen.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface INavigator
    {
        void LoadHomeScreen();
        void LoadSettingsScreen();
        void LoadLoginScreen();
        void LoadAboutScreen();
        void LoadWorkAllocationScreen();
    }
}
