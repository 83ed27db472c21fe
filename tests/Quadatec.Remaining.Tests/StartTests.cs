/*
 * Checks the first screen after a start, and that closing ends the app. The launcher must show six
 * visible buttons, and the first start writes a bare version-4 data.dat with no token.
 */
using System.IO;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheLauncherAndWritesTheMetadataFile()
        {
            using var phone = new Phone();
            var screen = phone.Start();

            Assert.StartsWith("activity LauncherScene", screen);
            foreach (var button in new[] { "btnShowLogin", "btnAgeCalc", "btnTimeCalcul", "btnDateCalcul", "btnAbot", "btnClose" })
                Assert.Contains("  " + button + " ImageButton\n", screen);
            Assert.DoesNotContain("invisible", screen);
            Assert.Equal("v4\n\n\n", phone.DataFile);
            Assert.DoesNotContain("dialog", screen);
        }

        [Fact]
        public void CloseEndsTheApp()
        {
            using var phone = new Phone();
            phone.Start();

            // Opening another screen and going back first shows that close works after navigation.
            // The "no activity" output means nothing is left open.
            Assert.Equal("no activity\n", phone.Do("tap btnAgeCalc", "back", "tap btnClose"));
            Assert.False(phone.Device.Running);
        }
    }
}
