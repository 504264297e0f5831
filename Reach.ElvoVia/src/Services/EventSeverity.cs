/*
 * Event severity levels numbered from 1: InformationOnly, Warning, Error, Debug.
 */
using Newtonsoft.Json;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.ViewModels.SyncTask;


namespace Reach.ElvoVia.Services {
	public enum EventSeverity {
		InformationOnly = 1,
		Warning,
		Error,
		Debug
	}
}
