/*
 * Starts the app the way the device does and checks that it reaches the login screen with its
 * fields, creates the database file under the harness's temporary storage, and sets its settings
 * to the in-process sync server's URL.
 */
using System.IO;
using Xunit;

namespace Reach.ElvoVia.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void StartsLikeTheDevice_ThroughStartup_ToTheLoginScreenWithTheDatabaseMade()
        {
            using (var app = new AppHarness())
            {
                Assert.Equal("LoginView", app.Activity);
                Assert.Contains("#loginEmailTextBox", app.Screen);
                Assert.Contains("#loginPasswordTextBox", app.Screen);
                Assert.Contains("#loginButton", app.Screen);
                Assert.True(File.Exists(app.DbFile));
                Assert.Equal(SyncServer.SyncServerHost.SyncUrl(app.Server), Reach.ElvoVia.Data.ApplicationSettings.Current.Server.SyncUrl);
            }
        }
    }
}
