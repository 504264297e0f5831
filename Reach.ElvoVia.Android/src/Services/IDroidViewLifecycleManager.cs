/*
 * Android view lifecycle manager contract: receives activity lifecycle callbacks, raises
 * LifetimeChanged, and exposes the current activity and an activity count.
 */
using System;
using Android.App;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Android.Services
{
	public interface IDroidViewLifecycleManager : IViewLifecycleManager, Application.IActivityLifecycleCallbacks
	{
		event EventHandler<ViewLifetimeEventArgs> LifetimeChanged;

		Activity GetCurrentActivity ();

		int ActivityCount { get; }
	}
}
