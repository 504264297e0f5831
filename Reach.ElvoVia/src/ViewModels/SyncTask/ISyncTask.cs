/*
 * One cancellable sync step: Execute returns a bool, with state held in IsBusy, IsComplete,
 * SyncCodes, Progress and StatusMessage.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.ViewModels.SyncTask {
	public interface ISyncTask {
		bool IsBusy { get; set; }
		bool IsComplete { get; set; }
		Task<bool> Execute(CancellationToken cancellationToken);
		SyncCodes SyncCodes { get; set; }
		SyncProgressViewModel Progress { get; set; }
		string StatusMessage { get; }
		void ResetStatus();
	}
}
