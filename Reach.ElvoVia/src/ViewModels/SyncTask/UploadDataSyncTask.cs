/*
 * Uploads the current user's completed survey responses and their photos through the sync manager,
 * one response at a time, and updates Progress as it goes. A response is deleted from the device,
 * together with its callfile visit, only after the response and every one of its photos have
 * uploaded. Failures are logged and skipped. After the loop the counts of uploaded responses and
 * photos are posted as a sync history summary. The step succeeds only if that post returns Created
 * and no response was skipped.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.Repos;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Sync;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
	public class UploadDataSyncTask : BaseSyncTask
	{
		private IEventLog _EventLog;
		private IApplication _Application;
		private ISyncManager _SyncManager;
		private ITextProvider _TextProvider;

		private const string ResourceFileName = "SyncViewModel";

		public UploadDataSyncTask(IEventLog eventLog, IApplication application, ISyncManager syncManager, ITextProvider textProvider)
		{
			_EventLog = eventLog;
			_Application = application;
			_SyncManager = syncManager;
			_TextProvider = textProvider;
		}

		protected async override Task<bool> ExecuteTask(CancellationToken cancellationToken)
		{
			return await DoUpload(cancellationToken);
		}

		private async Task<bool> DoUpload(CancellationToken cancellationToken)
		{
			var uploadUpdateMsg = _TextProvider.GetLocalisedString("SyncProgressGettingResponses", ResourceFileName);

			Progress.SetText(uploadUpdateMsg);

			var eventLogger = _EventLog;
			var application = _Application;

			eventLogger.Log(Services.EventSeverity.Debug, "Sync Upload Started For User: {Email}.", application.CurrentUser.Email);

			eventLogger.Log(Services.EventSeverity.Debug, "Getting completed survey responses for User: {Email}.", application.CurrentUser.Email);
			List<SurveyResponse> surveyResponses = SurveyResponseData.GetResponsesForUpload(application.CurrentUser.Id);
			return await UploadResponses(surveyResponses, cancellationToken);
		}

		private async Task<bool> UploadResponses(List<SurveyResponse> surveyResponses, CancellationToken token)
		{

			var uploadCompleteText = _TextProvider.GetLocalisedString("SyncProgressUploadComplete", ResourceFileName);
			var uploadInProgressText = _TextProvider.GetLocalisedString("SyncProgressUploadOngoing", ResourceFileName);
			var totalSurveyResponses = surveyResponses.Count;
			var errorsEncountered = false;
			// With nothing to upload, the bar is set to 0 of 0 and the loop does nothing. The
			// history summary is still posted, so success then depends on that call alone.
			if (totalSurveyResponses == 0)
			{
				_EventLog.Log(Services.EventSeverity.InformationOnly, "There are no survey responses to sync up for user: {Email}.", _Application.CurrentUser.Email);
				UpdateProgress(0, 0, 0, uploadCompleteText, uploadInProgressText);
			}
			var currentSurveyResponse = 1;
			var totalSurveyResponsesUploaded = 0;
			var totalPhotosUploaded = 0;
			foreach (var item in surveyResponses)
			{
				token.ThrowIfCancellationRequested();

				_EventLog.Log(Services.EventSeverity.Debug, "Loaded {SurveyResponseUploadCount} completed survey responses for user: {Email}.", totalSurveyResponses, _Application.CurrentUser.Email);

				// The counter is one-based: for three responses the bar shows 1, 2 and 3 of 3 as
				// each one starts, before its upload.
				UpdateProgress(currentSurveyResponse++, totalSurveyResponses, item.SurveyResponseId, uploadCompleteText, uploadInProgressText);

				var result = await UploadResponse(item, token);
				if (!result)
				{
					_EventLog.Log(Services.EventSeverity.InformationOnly, "Could not upload survey response id: {id}. Skipping upload.", item.SurveyResponseId);
					errorsEncountered = true;
					// A skipped response stays on the device, its photos are not sent, and the
					// final result becomes Failed.
					continue;
				}

				var photoResult = await UploadPhotos(item, token);
				// Photos that did upload are counted even when another photo of the same response
				// failed.
				totalPhotosUploaded += photoResult.Item2;
				if (!photoResult.Item1)
				{
					_EventLog.Log(Services.EventSeverity.InformationOnly, "Could not upload photo's for survey response id: {id}. Skipping upload.", item.SurveyResponseId);
					errorsEncountered = true;
					continue;
				}

				_EventLog.Log(Services.EventSeverity.InformationOnly, "Survey response id: {id} for User: {Email} was uploaded successfully.", item.SurveyResponseId, _Application.CurrentUser.Email);
				totalSurveyResponsesUploaded++;
				// Delete the completed survey response record from the db now that its been synced up
				SurveyResponseData.Delete(item);
				CallfileVisitData.Delete(item.CallfileVisitId);
				_EventLog.Log(Services.EventSeverity.InformationOnly, "Survey response id: {id} for User: {Email} was deleted from device after upload.", item.SurveyResponseId, _Application.CurrentUser.Email);
			}

			// Each upload along the way overwrites SyncCodes; only the value set after this call
			// is final.
			var syncHistoryResult = await UpdateSyncHistoryUploadCount(totalSurveyResponsesUploaded, totalPhotosUploaded, token);
			// Example: with three responses where the second fails, two are uploaded and deleted,
			// yet errorsEncountered makes the step return false with Failed.
			if (syncHistoryResult && !errorsEncountered)
			{
				SyncCodes = SyncCodes.Successful;
				return true;
			}
			SyncCodes = SyncCodes.Failed;
			return false;
		}

		private async Task<System.Tuple<bool, int>> UploadPhotos(SurveyResponse item, CancellationToken token)
		{
			// A cancellation here, before the photos load, propagates. Inside the try it is caught
			// by the general handler and reported as (false, 0) like any other error.
			token.ThrowIfCancellationRequested();
			var allPhotosSynced = true;

			try
			{
				var photosForCallFileVisitId = PhotoData.GetPhotosForCallfileVisit(item.CallfileVisitId);
				var totalPhotosUploaded = 0;

				foreach (var photo in photosForCallFileVisitId)
				{
					token.ThrowIfCancellationRequested();

					var syncResults = await UploadPhoto(_EventLog, photo, token);
					// A failed photo leaves its code in SyncCodes but does not stop the remaining
					// photos.
					allPhotosSynced &= syncResults.Success;
					if (!syncResults.Success)
					{
						SyncCodes = syncResults.Code;
						allPhotosSynced = false;
					}
					else
					{
						totalPhotosUploaded += 1;
					}
				}

				return new System.Tuple<bool, int>(allPhotosSynced, totalPhotosUploaded);
			}
			catch (System.Exception ex)
			{
				_EventLog.Log(Services.EventSeverity.InformationOnly, "Could not load photo's for callfile visit id: {id}. Message: {Message}", item.CallfileVisitId, ex.ToString());
				// After an exception, photos that were already uploaded are not counted.
				return new System.Tuple<bool, int>(false, 0);
			}
		}

		private async Task<bool> UploadResponse(SurveyResponse item, CancellationToken token)
		{
			// Message items are removed from the response in place before upload.
			item.SurveyItemResponseCollection.RemoveAll(sir => sir.SurveyItemTypeId == (int)SurveyItemType.Message);

			// If only Message items were present, nothing is posted and the response counts as
			// uploaded. Its photos are then sent and it is deleted, with SyncCodes left unchanged.
			if (item.SurveyItemResponseCollection.Count > 0)
			{
				var result = await UploadSurveyResponse(_EventLog, item, token);
				SyncCodes = result.Code;

				if (!result.Success)
					return false;
			}
			return true;
		}

		private void UpdateProgress(int i, int max, int itemId, string completeText, string inProgressText)
		{
			Progress.UpdateProgress(i, max, itemId, completeText, inProgressText);
		}

		private async Task<SyncResultData<bool>> UploadPhoto(Contracts.IEventLog eventLog, Photo photo, CancellationToken token)
		{
			eventLog.Log(Services.EventSeverity.InformationOnly, string.Format("Uploading photo {0}", photo.Id));
			return await _SyncManager.PhotoPost(photo, token);
		}

		private async Task<SyncResultData<bool>> UploadSurveyResponse(Contracts.IEventLog eventLog, SurveyResponse surveyResponse, CancellationToken token)
		{
			eventLog.Log(Services.EventSeverity.InformationOnly, "Uploading survey response {SurveyResponseId} for callfilevisitid {CallFileVisitId}", surveyResponse.Id, surveyResponse.CallfileVisitId);

			return await _SyncManager.SurveyResponsePost(surveyResponse, token);
		}

		private async Task<bool> UpdateSyncHistoryUploadCount(int totalResponses, int totalPhotos, CancellationToken token)
		{
			// A zero or negative history id means no summary is posted and false is returned,
			// which makes the whole step fail.
			if (_SyncManager.DeviceSyncHistoryId > 0)
			{
				var summary = new UploadSummary
				{
					Uploads = totalResponses,
					Photos = totalPhotos,
					DeviceSyncHistoryId = _SyncManager.DeviceSyncHistoryId
				};
				var ret = await _SyncManager.UpdateSyncHistoryUploadCount(summary, token);
				SyncCodes = ret.Code;
				// Only Created is accepted here, even if another code would also count as Success.
				if (SyncCodes != Enums.SyncCodes.Created)
				{
					return false;
				}
				return ret.Success;
			}
			return false;
		}

		protected override string GetCurrentStatusMessage()
		{
			if (IsBusy)
			{
				// As in the login step, IsComplete reads true mid-run only when the status was not
				// reset after an earlier run.
				if (!IsComplete)
				{
					return _TextProvider.GetLocalisedString("BusyStatusMessageUploadInProgress", ResourceFileName);
				}
				return _TextProvider.GetLocalisedString("SyncProgressUploadComplete", ResourceFileName);
			}
			return string.Empty;
		}
	}
}
