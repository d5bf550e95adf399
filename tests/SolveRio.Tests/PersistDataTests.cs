/*
 * Checks that PersistData's logout clears the session while keeping the PIN list and device id.
 * The test points SOLVERIO_DATA_DIR at a fresh, GUID-named temp directory before creating
 * PersistData, so no earlier run's values can be read back.
 */
using System;
using System.IO;
using SolveRio.Helper;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>
    /// PersistData keeps the session in Preferences; logging out clears it but keeps the PIN list.
    /// </summary>
    public class PersistDataTests
    {
        [Fact]
        public void LogOutClearsTheSessionButKeepsPinsAndDevice()
        {
            // A new GUID per run gives a path that no other run has used.
            Environment.SetEnvironmentVariable("SOLVERIO_DATA_DIR", Path.Combine(Path.GetTempPath(), "solverio-tests-" + Guid.NewGuid()));
            var data = new PersistData();
            data.SetIsUserLogin(true);
            data.SetAccessToken("Bearer a");
            data.SetPinData("[{\"Id\":1}]");
            data.SetDeviceId("dev-1");

            // Only the login flag and access token must be cleared; PIN data and device id
            // survive.
            data.LogOutUser();

            Assert.False(data.GetIsUserLogin());
            Assert.True(string.IsNullOrEmpty(data.GetAccessToken()));
            Assert.Equal("[{\"Id\":1}]", data.GetPinData());
            Assert.Equal("dev-1", data.GetDeviceId());
        }
    }
}
