/*
 * Each test builds a fresh dependency container whose Server entry points at a newly started sync
 * server, along with a credential store the test fills in. SyncManager's calls then go over HTTP
 * to that server using those credentials. xUnit runs the constructor before each test and Dispose
 * after it, so every test gets its own server and container.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Microsoft.AspNetCore.Builder;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using Reach.ElvoVia.Sync;
using SyncServer;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// The core's RestApi and SyncManager against the sync server stand-in, hosted in-process on a free loopback port:
    /// what the job tests through the app do not reach.
    /// </summary>
    public class SyncServerTests : IDisposable
    {
        private static readonly CancellationToken None = CancellationToken.None;
        private readonly WebApplication _Server;
        private readonly ReachCredentialStore _Store = new ReachCredentialStore();
        private readonly SyncManager _SyncManager;

        public SyncServerTests()
        {
            // Clearing the container first keeps registrations made for an earlier test out of
            // this one.
            Mvx.ClearAll();
            // Port 0 lets the OS pick a free port, and SyncUrl reads back the address actually
            // bound.
            _Server = SyncServerHost.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            Mvx.RegisterSingleton(new Server { Id = 1, Name = "Local", SyncUrl = SyncServerHost.SyncUrl(_Server) });
            Mvx.RegisterSingleton(Fake.Of<IEventLog>());
            Mvx.RegisterSingleton<IReachCredentialStore>(_Store);
            _SyncManager = new SyncManager(new RestApi(null, null, null), null);
        }

        public void Dispose()
        {
            // Stopping the server releases its port before the next test starts a new one.
            _Server.StopAsync().Wait();
        }

        [Fact]
        public async Task AnUploadTheServerRefuses_IsFailed()
        {
            _Store.AddCredential("ann@example.com", "ann-pass1", false);
            // The server refuses a response for visit 999, and SurveyResponsePost reports that as
            // code Failed with Data false.
            var refused = await _SyncManager.SurveyResponsePost(new SurveyResponse { CallfileVisitId = 999, UserHostName = "", UserLogonIdentity = "" }, None);
            Assert.Equal((SyncCodes.Failed, false), (refused.Code, refused.Data));
        }
    }
}
