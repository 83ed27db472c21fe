/*
 * Drives the About dialog by linking it to a repository dispatcher, which checks for updates, and
 * a download center, which fetches the app package. The constructor wires both objects' events to
 * handlers and then starts an update check. A successful check that reports a new release updates
 * the dialog, posts a notification and may show a prompt. Download progress and completion events
 * are sent to the dialog through RunOnUi. DownloadTheApplication starts the download itself and
 * saves the package under the external storage Download folder.
 */
using System;
using Quadatec.RepositoryConnector.DownloadManager;
using Quadatec.RepositoryConnector.UpdateChecker;
using System.ComponentModel;
using System.Net;
using Quadatec.Remaining.Dispatchers;
using System.IO;

namespace Quadatec.Remaining.SceneWorkers
{
    public class AboutWorker
    {
        private readonly IAboutDialog _dialog;
        private readonly DownloadCenter downloader;
        private readonly RepositoryDispatcher updater;

        private const string APK_NAME = "Remaining.apk";
        private const string NOTIFICATION_CHANNEL_ID = "REMNC";
        private const string NOTIFICATION_CHANNEL_NAME = "Remaining";

        /// <summary>
        /// Every handler is attached, and CurrentVersion is set, before CheckUpdate(true) runs, so
        /// events raised by that check reach this worker and the dispatcher compares against the
        /// dialog's version.
        /// </summary>
        public AboutWorker(IAboutDialog dialog)
        {
            _dialog = dialog;
            _dialog.Initialize();
            updater = new RepositoryDispatcher("remaining.android");
            downloader = new DownloadCenter(updater);
            downloader.FileDownloadCompleted += FileDownloadCompleted;
            downloader.FileDownloadProgressChanged += FileDownloadProgressChanged;

            updater.CurrentVersion = _dialog.CurrentVersion;
            updater.UpdateCheckedFailed += Updater_UpdateCheckedFailed;
            updater.UpdateCheckedSuccessfull += Updater_UpdateCheckedSuccessfull;
            // The version is appended to whatever text the label already holds, not assigned in
            // its place.
            _dialog.TextCurrentVersion += _dialog.CurrentVersion;
            updater.CheckUpdate(true);
        }

        /// <summary>
        /// Reached only from a successful check that flagged a new release; it shows the release
        /// label and switches the button image.
        /// </summary>
        private void PrepareForNewRelease()
        {
            _dialog.AvailableVersion = "New Release: "+updater.NewRelease;
            _dialog.AvailableVersionVisible = true;
            _dialog.SetBtnImageToNewRelease();
        }

        private void FileDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _dialog.RunOnUi(() =>
            {
                _dialog.FileDownloadProgressChanged(e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive);
            });
        }

        /// <summary>
        /// After a two-second wait the notification is finished and the download button is
        /// re-enabled in every case, and only then is the error or success reported.
        /// </summary>
        private async void FileDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(2000);
            _dialog.RunOnUi(() =>
            {
                _dialog.NotifyDownloadFinished();
                _dialog.DownloadBtnEnabled = true;
            });
            if (e.Error != null)
            {
                _dialog.RunOnUi(() =>
                {
                    _dialog.ViewDownloadError(e.Error.Message);
                });
                return;
            }
            _dialog.RunOnUi(() =>
            {
                _dialog.DownloadSucceeded();
            });
        }

        private void Updater_UpdateCheckedSuccessfull(RepositoryDispatcher sender, UpdateCheckedEventArgs args)
        {
            if (args.NewRelease)
            {
                PrepareForNewRelease();
                _dialog.NotifyNewRelease(updater.NewRelease, NOTIFICATION_CHANNEL_NAME, NOTIFICATION_CHANNEL_ID, args.UpdateMessage);
                if (args.StartUpdatePermission)
                {
                    _dialog.ShowUpdateMessageDialog(updater.NewRelease, args.UpdateMessage);
                }
            }
        }

        /// <summary>
        /// A failed automatic check is ignored; only a manual check re-enables the download button
        /// and shows the error.
        /// </summary>
        private void Updater_UpdateCheckedFailed(RepositoryDispatcher sender, UpdateCheckedEventArgs args)
        {
            if (args.Auto)
            {
                return;
            }
            _dialog.DownloadBtnEnabled = true;
            _dialog.UpdateCheckFailed(args.Error);
        }

        public void VisitFacebookPage()
        {
            _dialog.VisitURL("http://facebook.example/jane.doe");
        }

        public void EmailMe()
        {
            _dialog.SendEmail("jane.doe@mail.example", "Send email...");
        }

        public void Close()
        {
            _dialog.Dismiss();
        }

        /// <summary>
        /// Starts a manual check, so failures are reported by Updater_UpdateCheckedFailed, and
        /// hands the download callback to the dispatcher.
        /// </summary>
        public void CheckUpdateAndDownload(Action download)
        {
            updater.CheckUpdate(false,download);
        }

        /// <summary>
        /// Without storage permission it only requests it, so the user must trigger the download
        /// again. The button stays disabled until FileDownloadCompleted or the catch below
        /// re-enables it.
        /// </summary>
        public void DownloadTheApplication()
        {
            try
            {
                if (_dialog.StoragePermissionGranted)
                {
                    _dialog.DownloadBtnEnabled = false;
                    _dialog.StartDownloadNotification(NOTIFICATION_CHANNEL_NAME, NOTIFICATION_CHANNEL_ID);
                    if (!File.Exists(Path.Combine(_dialog.ExternalStorage, "Download")))
                    {
                        Directory.CreateDirectory(Path.Combine(_dialog.ExternalStorage, "Download"));
                    }
                    // The target is ExternalStorage/Download/Remaining.apk.
                    downloader.DownloadTheApp(Path.Combine(_dialog.ExternalStorage, "Download", APK_NAME));
                }
                else
                {
                    _dialog.RequestPermission();
                }
            }
            catch (Exception e)
            {
                _dialog.DownloadBtnEnabled = true;
                _dialog.ViewDownloadError(e.Message);
            }
        }
    }
}
