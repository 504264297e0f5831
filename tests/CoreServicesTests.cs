/*
 * Tests core services built with fakes rather than the running app: version comparison, the client
 * and server compatibility check, offline login against the stored hash, the status messages of
 * the startup and reset services, and survey routing. Fake implements any interface through
 * DispatchProxy, answering from a dictionary keyed by member name and recording each call, so a
 * test can both steer a service and count what it called. NewContainer clears the static Mvx
 * container and the settings cache, so each test that uses it starts with its own messenger and
 * settings and server repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.WebDto;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    /// <summary>
    /// Fake of any interface: answers by member name, records the calls, otherwise returns defaults.
    /// </summary>
    public class Fake : DispatchProxy
    {
        /// <summary>
        /// Keyed by method name, so property getters appear as get_Name and overloads of one name
        /// share an answer.
        /// </summary>
        public Dictionary<string, Func<object[], object>> Answers;
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Create builds a proxy that implements T and derives from Fake, so the cast back to Fake
        /// reaches its fields; a null dictionary becomes an empty one so Invoke never reads null.
        /// </summary>
        public static T Of<T>(Dictionary<string, Func<object[], object>> answers = null)
        {
            var proxy = Create<T, Fake>();
            ((Fake)(object)proxy).Answers = answers ?? new Dictionary<string, Func<object[], object>>();
            return proxy;
        }

        /// <summary>
        /// Works only on an object made by Of; any other object makes the cast throw.
        /// </summary>
        public static List<string> CallsOf(object fake) { return ((Fake)fake).Calls; }

        /// <summary>
        /// Without an answer, value types get their default from Activator (0, false or the enum's
        /// zero), while void and reference types, Task included, get null, so awaiting an
        /// unanswered async member throws.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls) Calls.Add(method.Name);
            Func<object[], object> answer;
            if (Answers.TryGetValue(method.Name, out answer)) return answer(args);
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    public class CoreServicesTests
    {
        /// <summary>
        /// Cases: missing parts count as zero, parts compare as numbers (10 above 9), a pre-release
        /// ranks below its release, pre-release numbers also compare numerically, and a non-numeric
        /// part gives Unknown.
        /// </summary>
        [Theory]
        [InlineData("1.2", "1.2.0.0", VersionComparisonResult.Equal)]
        [InlineData("1.10", "1.9.9", VersionComparisonResult.GreaterThan)]
        [InlineData("2.0-beta", "2.0", VersionComparisonResult.LessThan)]
        [InlineData("2.0-beta.10", "2.0-beta.2", VersionComparisonResult.GreaterThan)]
        [InlineData("1.x", "1.0", VersionComparisonResult.Unknown)]
        public void CompareVersions(string versionToCheck, string versionBeingReleased, VersionComparisonResult expected)
        {
            Assert.Equal(expected, new VersionInfoService().CompareVersions(versionToCheck, versionBeingReleased));
        }

        /// <summary>
        /// An unparsable current version gives Error, and so does no answer from the server.
        /// </summary>
        [Theory]
        [InlineData("1.2.0.0", "1.0", "unknown", CompatibilityCheckAction.Error)]
        [InlineData(null, null, "1.5", CompatibilityCheckAction.Error)]
        public void CompatibilityOutcomes(string serverVersion, string minClientVersion, string currentVersion, CompatibilityCheckAction expected)
        {
            // No server version stands for no answer from the server.
            var info = serverVersion == null ? null : new VersionInformation { ServerVersion = serverVersion, MinRequiredClientVersion = minClientVersion };
            var restApi = Fake.Of<IRestApi>(new() { ["GetVersionInformation"] = a => Task.FromResult(info) });
            // Getters are answered through their get_ names; the required server version is fixed
            // so only the cases' values vary.
            var app = Fake.Of<IApplication>(new() { ["get_CurrentVersion"] = a => currentVersion, ["get_MinRequiredServerVersion"] = a => "1.0.0.0" });
            var checker = new CompatibilityChecker(restApi, new VersionInfoService());
            Assert.Equal(expected, checker.CheckClientAndServerCompatibility(app, CancellationToken.None));
        }

        [Fact]
        public async Task OfflineLoginAcceptsTheHasherHashOnly()
        {
            var hasher = new SecureHasher();
            // Known answer from Python's hashlib.pbkdf2_hmac("sha256", b"secret", b"c2FsdA==", 10000, 32).
            Assert.Equal("exBGX3MYI4TBzInegPUbb9t6TNwT2Q/wOQxS2wlfzR0=", hasher.HashPassword("secret", "c2FsdA=="));
            // The stored user's hash is the hasher's output for "secret" with the same salt.
            var user = new User { Email = "a@b.c", Salt = "c2FsdA==", PasswordHash = hasher.HashPassword("secret", "c2FsdA==") };
            var store = new ReachCredentialStore();
            // The server refuses every login, so an Authorised result can only come from the local
            // hash check.
            var restApi = Fake.Of<IRestApi>(new()
            {
                ["get_CredentialStore"] = a => store,
                ["Login"] = a => Task.FromResult(Tuple.Create((User)null, LoginCodes.Unauthorised))
            });
            var login = new LoginService(Fake.Of<IUserData>(new() { ["GetUserByEmail"] = a => user }), Fake.Of<IUserSettingsData>(), restApi,
                Fake.Of<IApplication>(), Fake.Of<INotificationData>(new() { ["GetNotificationsForUser"] = a => new List<Notification>() }), hasher);

            Assert.Equal(LoginCodes.Unauthorised, (await login.Login(new UserLoginCredentials { Email = "a@b.c", Password = "wrong" }, CancellationToken.None)).Code);
            Assert.Equal(LoginCodes.Authorised, (await login.Login(new UserLoginCredentials { Email = "a@b.c", Password = "secret" }, CancellationToken.None)).Code);
            // Only the wrong password went to the server; the hash is now the credential sent.
            Assert.Equal(1, Fake.CallsOf(restApi).Count(c => c == "Login"));
            bool isHashed;
            // After the local login, the sync credential is the hash and is flagged as hashed.
            Assert.Equal(user.PasswordHash, store.GetSyncCredential(null, out isHashed).Password);
            Assert.True(isHashed);
        }

        [Theory]
        [InlineData(true, BusyStatus.CompletedSuccessfully)]
        [InlineData(false, BusyStatus.CompletedUnsuccessfully)]
        public async Task StartupPublishesItsStatusUntilItEnds(bool databaseReady, BusyStatus expected)
        {
            // The settings row names server 3, which startup should register when the database is
            // ready.
            var messenger = NewContainer(() => new ApplicationSettings { ServerId = 3 });
            var statuses = new List<BusyStatus>();
            var token = messenger.Subscribe<StartupBusyChangedMessage>(m => statuses.Add(m.BusyStatus), MvxReference.Strong);
            var fileSystem = Fake.Of<IFileSystem>();
            var service = new ApplicationStartupService(messenger, Fake.Of<IEventLog>(), new StoragePathProvider("root"), fileSystem,
                Fake.Of<IDatabaseUpgrader>(new() { ["TryUpgrade"] = a => databaseReady }), Fake.Of<IApplication>(), Fake.Of<IPushMessagingManager>(),
                Fake.Of<IApplicationUpdateChecker>(new() { ["TryCheckForUpdate"] = a => Task.FromResult(Tuple.Create(true, (ApplicationDetail)null)) }));

            await service.BeginStartupActionsAsync();

            // Startup publishes Busy first and ends with its outcome, creates four directories,
            // and registers a Server with the row's id only when the upgrade succeeds.
            Assert.Equal(BusyStatus.Busy, statuses.First());
            Assert.Equal(expected, statuses.Last());
            Assert.Equal(expected, service.Status);
            Assert.Equal(4, Fake.CallsOf(fileSystem).Count(c => c == "CreateDirectory"));
            Assert.Equal(databaseReady, Mvx.CanResolve<Server>());
            Assert.True(!databaseReady || Mvx.Resolve<Server>().Id == 3);
        }

        /// <summary>
        /// Cases: no new id keeps server 2 even though the recreated row names 1, id 5 switches to
        /// 5, and a failed upgrade leaves server 2.
        /// </summary>
        [Theory]
        [InlineData(null, true, 2, BusyStatus.CompletedSuccessfully)]
        [InlineData(5, true, 5, BusyStatus.CompletedSuccessfully)]
        [InlineData(null, false, 2, BusyStatus.CompletedUnsuccessfully)]
        public void ResetPublishesProgressUntilItEndsAndKeepsOrChangesTheServer(int? newServerId, bool databaseReady, int serverId, BusyStatus expected)
        {
            // The settings row of the database: server 2 now, the seed's server 1 once recreated.
            var row = new ApplicationSettings { ServerId = 2 };
            var messenger = NewContainer(() => row);
            // Server 2 is registered as current, which is the value a failed reset must leave in
            // place.
            Mvx.RegisterSingleton(Mvx.Resolve<IServerData>().GetServer(2));
            // ReInitialise returns a different fake, so a changed registration shows that the
            // database was replaced.
            var database = Fake.Of<ISqlDatabase>(new() { ["ReInitialise"] = a => Fake.Of<ISqlDatabase>() });
            Mvx.RegisterSingleton(database);
            var messages = new List<ResetBusyChangedMessage>();
            var token = messenger.Subscribe<ResetBusyChangedMessage>(m => messages.Add(m), MvxReference.Strong);
            var store = new ReachCredentialStore();
            // A credential stored before the reset lets the test check that the reset removes it.
            store.AddCredential("a@b.c", "secret", false);
            // Deleting the file swaps the row for the seed's server 1, and Update keeps whatever
            // row the service writes back.
            var service = new ApplicationResetService(messenger, Fake.Of<IEventLog>(), store, Fake.Of<IApplication>(), new StoragePathProvider("root"),
                Fake.Of<IFileSystem>(new() { ["DeleteFile"] = a => row = new ApplicationSettings { ServerId = 1 } }),
                Fake.Of<IDatabaseUpgrader>(new() { ["TryUpgrade"] = a => databaseReady }),
                Fake.Of<IApplicationSettingsData>(new() { ["GetApplicationSettings"] = a => row, ["Update"] = a => { row = (ApplicationSettings)a[0]; return 1; } }));

            service.ResetApplication(newServerId);

            Assert.Equal(BusyStatus.Busy, messages.First().BusyStatus);
            Assert.Equal(expected, messages.Last().BusyStatus);
            Assert.Equal(100, messages.Last().PercentComplete);
            bool isHashed;
            Assert.Null(store.GetSyncCredential(null, out isHashed));
            // The database registration changes only when the upgrade succeeded.
            Assert.Equal(databaseReady, database != Mvx.Resolve<ISqlDatabase>());
            Assert.Equal(databaseReady ? serverId : 2, Mvx.Resolve<Server>().Id);
        }

        [Fact]
        public void ClearingARouteAfterAnEarlierOne_PutsItsQuestionsBackInOrder()
        {
            // Six questions whose position equals their id.
            var questions = Enumerable.Range(1, 6).Select(i => new SurveyItem { Id = i, Position = i }).ToList();
            var subject = new SubjectSummaryItem(questions, new List<SurveyItemResponse>());
            // Route 1 to 3 hides question 2, and route 4 to 6 hides question 5.
            subject.ApplyRoute(new SurveyItemRoute { Id = 1, SurveyItemId = 1, NextSurveyItemId = 3 });
            subject.ApplyRoute(new SurveyItemRoute { Id = 2, SurveyItemId = 4, NextSurveyItemId = 6 });
            // Clearing question 4's route brings back 5 but not 2, giving 1, 3, 4, 5, 6 in order.
            subject.ClearRoutingFromQuestion(questions[3]);
            Assert.Equal(new[] { 1, 3, 4, 5, 6 }, subject.GetActiveQuestions().Select(q => q.Id));
        }

        /// <summary>
        /// The settings row is a function so a test can change the row after registering it; the
        /// server fake returns a Server with the requested id, and InvalidateCache stops
        /// ApplicationSettings.Current keeping an earlier test's row.
        /// </summary>
        private static IMvxMessenger NewContainer(Func<ApplicationSettings> settingsRow)
        {
            Mvx.ClearAll();
            ApplicationSettings.InvalidateCache();
            var messenger = new MvxMessengerHub();
            Mvx.RegisterSingleton<IMvxMessenger>(messenger);
            Mvx.RegisterSingleton(Fake.Of<IApplicationSettingsData>(new() { ["GetApplicationSettings"] = a => settingsRow() }));
            Mvx.RegisterSingleton(Fake.Of<IServerData>(new() { ["GetServer"] = a => new Server { Id = (int)a[0] } }));
            return messenger;
        }
    }
}
