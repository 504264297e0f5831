/*
 * Names the activity lifecycle events that a view lifecycle manager can report.
 */
namespace Reach.ElvoVia.Android
{
	public enum LifecycleEventType	
	{
		Created,
		Destroyed,
		Paused,
		Resumed,
		Started,
		Stopped
	}
}
