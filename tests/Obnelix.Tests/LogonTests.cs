/*
 * Runs LogonService against the REST replacement and checks its effect on the static AppData and
 * the server's logon count. A right password sets AppData.UserName and Token and raises
 * LoginCompleted. A wrong one raises no event and leaves AppData as it was. It shows only as a new
 * "登录失败" entry in Obnelix.log.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using MelreMex.NetworkService;
using Xunit;
using Env = Obnelix.Tests.ExtractionServiceEnvironment;

namespace Obnelix.Tests
{
    /// <summary>
    /// MelreMex.Common's LogonService against the REST server replacement, which checks the ciphertext.
    /// </summary>
    [Collection("Obnelix.db")]
    public class LogonTests
    {
        [Fact]
        public void LogonWithTheRightPasswordSetsUserAndToken()
        {
            RestServer.Server server = Env.Server;
            string loginName = Env.AddServerUser("pw-right");
            // Cleared first, so the assertions show this logon set them, not an earlier test.
            AppData.UserName = null;
            AppData.Token = null;
            // The server's logon count keeps growing across tests, so the check compares against
            // this earlier reading.
            int logons = server.Logons;

            Env.LogOn(loginName, "pw-right");

            Assert.Equal(loginName, AppData.UserName);
            Assert.False(string.IsNullOrEmpty(AppData.Token));
            Assert.Equal(logons + 1, server.Logons);
        }

        [Fact]
        public void LogonWithAWrongPasswordIsRefusedAndChangesNothing()
        {
            RestServer.Server server = Env.Server;
            string loginName = Env.AddServerUser("pw-right");
            string userName = AppData.UserName, token = AppData.Token;
            string log = Path.Combine(Env.BaseDirectory, "Obnelix.log");
            // Counts the "登录失败" entries in the log, or 0 if there is no log yet.
            Func<int> failures = () => File.Exists(log) ? Regex.Matches(File.ReadAllText(log), "登录失败").Count : 0;
            // Taking the count first means failures logged by earlier tests don't satisfy the
            // wait.
            int before = failures();
            bool completed = false;
            LogonService logon = new LogonService();
            logon.LoginCompleted += (sender, e) => completed = true;

            logon.Logon(loginName, "pw-wrong");

            // WaitFor polls every 100 ms for up to 20 seconds.
            Assert.True(Env.WaitFor(() => failures() > before));
            // Checked only after the failure was logged, so the attempt is over and LoginCompleted
            // was never raised.
            Assert.False(completed);
            Assert.Equal(userName, AppData.UserName);
            Assert.Equal(token, AppData.Token);
        }
    }
}
