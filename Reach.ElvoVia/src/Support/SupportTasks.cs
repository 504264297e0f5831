/*
 * Gathers diagnostic data from the device and sends it to the web service, and can replace the
 * local database with one downloaded from it. Both operations go through a sync manager and return
 * its sync code. The upload reads each file under the logs path as text and the database file as
 * Base64. The override downloads a database, writes it over the local file, then flags the support
 * task as complete on the server. Dependencies passed as null are resolved from the Mvx container
 * where possible.
 */
using Cirrious.CrossCore;
using Newtonsoft.Json;
using Reach.ElvoVia.Data;
using System;
using System.Linq;
using Reach.ElvoVia.Contracts;

using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Data.WebDto;
using Reach.ElvoVia.Data.Collections;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Sync;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

namespace Reach.ElvoVia.Support
{
    public class SupportTasks : ISupportTasks
    {
        private readonly IEventLog _eventLog;
        private readonly IFileSystem _fileSystem;
        private readonly IStoragePathProvider _storagePathProvider;
        private readonly IApplication _application;
        private readonly ISyncManager _syncManager;

        public SupportTasks(IEventLog eventLog, IFileSystem fileSystem, IStoragePathProvider storagePathProvider,
            IApplication application, ISyncManager syncManager)
        {
            _eventLog = eventLog;
            _fileSystem = fileSystem;
            _storagePathProvider = storagePathProvider;
            _application = application;
            _syncManager = syncManager;

            // Each missing dependency is looked up in the container, and a failed lookup is
            // swallowed, so any field can still be null afterwards; the upload path checks for
            // this and skips steps or falls back.
            if (_eventLog == null)
            {
                try
                {
                    _eventLog = Mvx.Resolve<IEventLog>();
                }
                catch (Exception) { }
            }

            if (_fileSystem == null)
            {
                try
                {
                    _fileSystem = Mvx.Resolve<IFileSystem>();
                }
                catch (Exception) { }
            }

            if (_storagePathProvider == null)
            {
                try
                {
                    _storagePathProvider = Mvx.Resolve<IStoragePathProvider>();
                }
                catch (Exception) { }
            }

            if (_application == null)
            {
                try
                {
                    _application = Mvx.Resolve<IApplication>();
                }
                catch (Exception) { }
            }

            if (_syncManager == null)
            {
                try
                {
                    _syncManager = Mvx.Resolve<ISyncManager>();
                }
                catch (Exception) { }
            }
        }

        public async Task<SyncCodes> PostDeviceFilesToWebserver(string errorMessage, string errorStackTrace, CancellationToken token)
        {
            WriteToLog(EventSeverity.InformationOnly, "Uploading Application files to GC web");

            var logFiles = new List<ApplicationLogFile>();
            // Logs are skipped entirely when the file system, the path provider or the logs path
            // is missing; each file becomes one entry named by its file name without the
            // directory.
            if (_fileSystem != null && _storagePathProvider != null && !String.IsNullOrEmpty(_storagePathProvider.LogsPath))
            {
                foreach (var file in _fileSystem.GetFiles(_storagePathProvider.LogsPath))
                {
                    string contents = _fileSystem.ReadAllText(file);
                    logFiles.Add(new ApplicationLogFile { Name = System.IO.Path.GetFileName(file), Content = contents });
                }
            }

            string dbContents = string.Empty;
            if (_fileSystem != null && _storagePathProvider != null && !String.IsNullOrEmpty(_storagePathProvider.DbFilePath))
            {
                // The raw database bytes are Base64-encoded so they can travel as text; with no
                // database path the content stays an empty string.
                dbContents = Convert.ToBase64String(_fileSystem.ReadAllBytes(_storagePathProvider.DbFilePath));
            }

            // UserId falls back to 0 when there is no application or no signed-in user.
            var applicationFiles = new ApplicationFiles
            {
                UserId = (_application != null && _application.CurrentUser != null) ? _application.CurrentUser.UserId : 0,
                DbContent = dbContents,
                LogFiles = logFiles,
                ErrorMessage = errorMessage,
                ErrorStackTrace = errorStackTrace
            };

            // Without an injected sync manager a new one is built, and it tries to resolve its
            // REST API from the container itself.
            var syncManager = _syncManager ?? new SyncManager(null, _eventLog);
            // Yields SupportWorkCompleted when the upload succeeds, Unauthorised when the server
            // replies false, and NoConnection or Failed on errors; that code is logged and
            // returned unchanged.
            var result = await syncManager.ApplicationFilesPost(applicationFiles, token);

            WriteToLog(EventSeverity.InformationOnly, string.Format("Uploading Application files to GC web, code = {0}", result.Code));

            return result.Code;
        }

        public async Task<SyncCodes> OverrideDatabase(CancellationToken token)
        {
            WriteToLog(EventSeverity.InformationOnly, "Downloading database from webserver");

            // On success the download step reports SupportWorkCompleted rather than Successful,
            // and that is the code tested below.
            var downloadResult = await _syncManager.GetDatabaseToOverrideCurrent(_application.CurrentUser.UserId, token);
            var result = downloadResult.Code;

            // Any other code, or a payload without content, is returned as is and the local
            // database is left alone.
            if (result == SyncCodes.SupportWorkCompleted && downloadResult.Data != null && downloadResult.Data.DbContent != null)
            {
                WriteToLog(EventSeverity.InformationOnly, "Overriding database from webserver");

                try
                {
                    var dbFilePath = _storagePathProvider.DbFilePath;

                    // The content is decoded before OpenCreate replaces the existing database file,
                    // so a Base64 decoding error leaves the file as it was and is reported as Failed.
                    var dbContent = Convert.FromBase64String(downloadResult.Data.DbContent);
                    // The writer disposes the stream from OpenCreate, so the file is closed before
                    // the server is told the task is done.
                    using (var sqliteFileWriter = new System.IO.BinaryWriter(_fileSystem.OpenCreate(dbFilePath)))
                    {
                        sqliteFileWriter.Write(dbContent);
                    }

                    // The method's result becomes the code from the flag call, so a successful
                    // write followed by a failed flag is reported with the flag's failure code.
                    result = (await _syncManager.FlagSupportTaskAsComplete(DeviceSupportType.OverrideDbOnSync, token)).Code;
                }
                catch (Exception ex)
                {
                    WriteToLog(EventSeverity.Error, string.Format("Overriding database failed - '{0}'. ### StackTrace = '{1}'", ex.Message, ex.StackTrace));

                    // Any exception during decoding, writing or flagging is logged and reported as
                    // Failed.
                    result = SyncCodes.Failed;
                }
            }

            return result;
        }

        /// <summary>
        /// Logging is skipped silently when no event log could be obtained.
        /// </summary>
        private void WriteToLog(EventSeverity severity, string message)
        {
            if (_eventLog != null)
            {
                _eventLog.Log(severity, message);
            }
        }
    }

}
