/*
 * Base view model for one sync step. Execute wraps the subclass's ExecuteTask and drives the
 * IsBusy and IsComplete flags, and the bindable StatusMessage is derived from those flags.
 * Subclasses report their outcome through the returned bool and SyncCodes, and may override
 * GetCurrentStatusMessage. IsComplete stays true after a run until ResetStatus clears it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.MvvmCross.ViewModels;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
	public abstract class BaseSyncTask : MvxViewModel, ISyncTask
	{
		private bool _IsBusy;
		private bool _IsComplete;
		private SyncProgressViewModel _Progress;

		protected BaseSyncTask()
		{
			Progress = new SyncProgressViewModel();			
		}

		public bool IsBusy
		{
			get { return _IsBusy; }
			set
			{
				var raise = _IsBusy != value;
				_IsBusy = value;
				if (raise)
				{
					RaisePropertyChanged(() => IsBusy);
					// StatusMessage is computed from these flags, so its change is raised
					// alongside them.
					RaisePropertyChanged(() => StatusMessage);
				}
			}
		}

		public bool IsComplete
		{
			get { return _IsComplete; }
			set
			{
				var raise = _IsComplete != value;
				_IsComplete = value;
				if (raise)
				{
					RaisePropertyChanged(() => IsComplete);
					RaisePropertyChanged(() => StatusMessage);
				}
			}
		}

		public Exception Exception { get; set; }

		public SyncProgressViewModel Progress
		{
			get { return _Progress; }
			set
			{
				var raise = _Progress != value;
				_Progress = value;
				if (raise)
				{
					RaisePropertyChanged(() => Progress);
				}
			}
		}

		public async Task<bool> Execute(CancellationToken cancellationToken)
		{
			IsBusy = true;
			try
			{
				return await ExecuteTask(cancellationToken);
			}
			catch (Exception ex)
			{
				// Failures, including cancellation, are kept in Exception and rethrown to the
				// caller.
				Exception = ex;
				throw;
			}
			finally
			{
				// IsBusy is cleared before IsComplete is set, so a finished run reads as complete
				// rather than busy.
				IsBusy = false;
				IsComplete = true;
			}
		}

		public Enums.SyncCodes SyncCodes { get; set; }

		public string StatusMessage
		{
			get { return GetCurrentStatusMessage(); }
		}

		protected virtual string GetCurrentStatusMessage()
		{
			if (IsBusy)
			{
				return "Busy running sync..";
			}

			if (IsComplete)
			{
				return "Task Completed.";
			}
			
			return string.Empty;

		}

		public void ResetStatus()
		{
			IsBusy = false;
			IsComplete = false;
			Exception = null;
			// Relies on Progress being non-null, which the constructor ensures unless it is later
			// replaced with null.
			Progress.Reset();
		}

		protected abstract Task<bool> ExecuteTask(CancellationToken cancellationToken);
	}
}
