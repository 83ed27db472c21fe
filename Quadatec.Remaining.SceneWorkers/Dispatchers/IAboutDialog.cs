/*
 * Members through which the about dialog's logic drives its view. That logic covers a version
 * check, downloading a release with progress and notifications, the storage permission, and
 * opening a link or an email. Setter-only members push state to the view, and getters read facts
 * from the device.
 */
using System;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IAboutDialog
    {
        bool DownloadBtnEnabled { set; }
        string TextCurrentVersion { get; set; }
        string CurrentVersion { get; }
        string AvailableVersion { set; }
        bool AvailableVersionVisible { set; }
        string ExternalStorage { get; }
        bool StoragePermissionGranted { get; }

        void Initialize();
        void RunOnUi(Action act);
        void NotifyDownloadFinished();
        void DownloadSucceeded();
        /// <summary>
        /// Progress arrives both as a percentage and as byte counts, so the view can show either
        /// one.
        /// </summary>
        void FileDownloadProgressChanged(int progressPercentage, long bytesReceived, long totalBytesToReceive);
        void StartDownloadNotification(string notificationChannelName, string notificationChannelId);
        void UpdateCheckFailed(string error);
        void NotifyNewRelease(string newRelease, string notificationChannelName, string notificationChannelId, string updateMsg);
        void ShowUpdateMessageDialog(string newRelease, string updateMessage);
        void SetBtnImageToNewRelease();
        void RequestPermission();
        void ViewDownloadError(string message);
        void Dismiss();
        void VisitURL(string url);
        void SendEmail(string email, string title);
    }
}
