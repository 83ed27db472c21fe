/*
 * Drives the app through Phone on a scripted device and checks the About dialog: the release check
 * run at start, the update question, the APK download with its storage permission and install
 * intent, an unreachable repository, and the contact links. Each test reads what the device
 * showed, either from the screen string returned by Start and Do or from the accumulated Output of
 * notifications, toasts, intents and permission requests. RepositoryDispatcher compares the
 * repository's release version with CurrentVersion through Version.Parse, so 3.1 against 3.0
 * counts as new.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class AboutTests
    {
        [Fact]
        public void AboutShowsTheVersionAndTheNewReleaseFoundAtStart()
        {
            using var phone = new Phone(repository: true);
            phone.Account("janedoe", "secret123");
            var screen = phone.Start();

            // The notification is expected before any tap, so the release check runs during Start,
            // on the launcher scene, with no user logged in.
            Assert.Contains("notification 0: Version 3.1 is now available for download (Expand for details) | Records sorted as you choose", phone.Output);
            // This release raises no question dialog at start, unlike the asking release in the
            // next test.
            Assert.DoesNotContain("dialog", screen);

            screen = phone.Do("tap btnAbot");
            Assert.Contains("dialog\n  txtCrntVer TextView \"Current version: 3.0\"\n  txtAvlblVer TextView \"New Release: 3.1\"\n  btnDwnld ImageButton @existNewVersion\n", screen);
            Assert.DoesNotContain("dialog", phone.Do("tap btnCloz"));

            // After login, the About button on the home scene must show the same current and
            // available versions as on the launcher.
            phone.LogIn("janedoe", "secret123");
            screen = phone.Do("tap btnAbot");
            Assert.StartsWith("activity HomeScreenScene", screen);
            Assert.Contains("dialog\n  txtCrntVer TextView \"Current version: 3.0\"\n  txtAvlblVer TextView \"New Release: 3.1\"", screen);
        }

        [Fact]
        public void ReleaseThatAsksShowsTheUpdateQuestionAtStart()
        {
            // This test writes its own releases file and passes it to the server with --releases.
            // "ask" true becomes StartUpdatePermission. 3.0.1 counts as newer than 3.0 because
            // Version.Parse leaves the build of 3.0 at -1, which is below 1.
            var releases = Path.GetTempFileName();
            File.WriteAllText(releases, "{\"remaining.android\": {\"version\": \"3.0.1\", \"message\": \"Fixes the sort\", \"ask\": true}}");
            using var phone = new Phone(true, "--releases", releases);
            var screen = phone.Start();

            Assert.Contains("dialog\n  TxtTitle TextView \"Download new release 3.0.1 now? \"\n  TxtMsg TextView \"Fixes the sort\"", screen);
            // Agreeing to download first leads to the storage permission dialog, not straight to
            // the download.
            Assert.Contains("TxtTitle TextView \"Permission required\"", phone.Do("tap BtnPstv"));
        }

        [Fact]
        public void DownloadAsksForStorageThenSavesTheApkAndOffersToInstallIt()
        {
            using var phone = new Phone(repository: true);
            phone.Start();
            var screen = phone.Do("tap btnAbot", "tap btnDwnld");
            Assert.Contains("TxtTitle TextView \"Permission required\"", screen);

            phone.Do("tap BtnPstv");
            // The positive button only requests the two storage permissions. The download itself
            // starts on the next tap of btnDwnld.
            Assert.Contains("permission request: android.permission.WRITE_EXTERNAL_STORAGE, android.permission.READ_EXTERNAL_STORAGE", phone.Output);

            screen = phone.Do("tap btnDwnld");

            // The saved file must be 102400 bytes, which the notification shows as 0.10 MB at two
            // decimals. Progress runs from 1/100 while preparing to 100/100.
            Assert.Equal(102400, new FileInfo(Path.Combine(phone.Storage, "sdcard", "Download", "Remaining.apk")).Length);
            Assert.Contains("notification 0: Downloading 'Remaining' | Preparing for download | progress 1/100", phone.Output);
            Assert.Contains("notification 0: Downloading 'Remaining' | 0.10 MB / 0.10 MB | progress 100/100", phone.Output);
            Assert.Contains("toast: Application downloaded", phone.Output);
            // EndsWith makes the install intent the last output, after the toast. The APK is
            // offered through the file provider's content address with read permission granted,
            // not as a file path.
            Assert.EndsWith("intent: android.intent.action.VIEW content://com.quadatec.remaining.fileprovider/download/Remaining.apk application/vnd.android.package-archive GrantReadUriPermission, NewTask", phone.Output);
            Assert.Contains("btnDwnld ImageButton @existNewVersion\n", screen);
        }

        [Fact]
        public void DownloadFromAnUnreachableRepositoryShowsTheErrorAndStartStaysQuiet()
        {
            // Binding to port 0 lets the system pick a free port. Stopping the listener at once
            // leaves nothing listening there, so connections to it are refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            using var phone = new Phone();
            // The variable is set before Start because RepositoryDispatcher reads it in a field
            // initializer when it is constructed.
            Environment.SetEnvironmentVariable("REMAINING_REPOSITORY", $"http://127.0.0.1:{port}/repository");
            phone.Start();

            var screen = phone.Do("tap btnAbot");
            // A failed check raises UpdateCheckedFailed instead of UpdateCheckedSuccessfull. So no
            // available version is shown, and Device.Output stays empty because the check at start
            // reports nothing.
            Assert.Contains("txtAvlblVer TextView \"\" gone", screen);
            Assert.Empty(phone.Device.Output);

            screen = phone.Do("tap btnDwnld", "tap BtnPstv", "tap btnDwnld");

            // The failed download instead shows an error dialog with a log, an error notification,
            // and a button back on the plain download icon.
            Assert.Contains("TxtTitle TextView \"Error downloading the application\"\n  TxtMsg TextView \"Log:\\n", screen);
            Assert.Contains("notification 0: Error dpwnloading the app", phone.Output);
            Assert.Contains("btnDwnld ImageButton @download\n", screen);
        }

        [Fact]
        public void ContactButtonsOpenTheFacebookPageAndAnEmailChooser()
        {
            using var phone = new Phone();
            phone.Start();
            // Both taps happen inside the About dialog, and their intents are read from Output
            // rather than from the screen.
            phone.Do("tap btnAbot", "tap btnFsbk", "tap btnEmail");

            Assert.Contains("intent: android.intent.action.VIEW http://facebook.example/jane.doe", phone.Output);
            Assert.Contains("intent: android.intent.action.CHOOSER \"Send email...\" android.intent.action.SENDTO mailto:jane.doe@mail.example", phone.Output);
        }
    }
}
