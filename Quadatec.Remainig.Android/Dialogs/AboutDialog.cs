using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Speech.Tts;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.IO;
using Java.Lang;
using Java.Util;
using System;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using static Android.Support.V7.App.AlertDialog;
using System.IO;
using Android.Net;
using Android.Support.V7.App;
using Android.Graphics;

namespace Quadatec.Remainig.Android.Dialogs
{
    /// <summary>
    /// Represents a class capable of showing an About Dialog window on the current context.
    /// </summary>
    public class AboutDialog : IAboutDialog
    {
        /// <summary>
        /// These stay null until Initialize runs. The property setters and Show dereference them,
        /// so Initialize must be called before the worker touches the UI.
        /// </summary>
        private global::Android.Views.View view;
        private global::Android.Support.V7.App.AlertDialog dialog;
        private TextView txtCrntVer, txtAvlblVer;
        private ImageButton btnDwnld, btnFsbk, btnEmail;
        private Button btnCloz;
        /// <summary>
        /// Null until StartDownloadNotification runs. The progress, finish and error updates
        /// rebuild this same builder under notification id 0, so each update replaces the last
        /// notification instead of adding another.
        /// </summary>
        private NotificationCompat.Builder prgrsNotification;

        private readonly AboutWorker _worker;

        /// <summary>
        /// Gets or sets the context on which this worker will execute its business logic.
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// Gets or sets the value of the update check button,
        /// If set to false the button will be disabled and shows the application is up-to-date.
        /// If set to true the button will be enabled noticing the user that an update is available.
        /// </summary>
        public bool DownloadBtnEnabled { set => btnDwnld.Enabled = value; }

        /// <summary>
        /// Gets or sets the text for the current version TextView
        /// </summary>
        public string TextCurrentVersion { get => txtCrntVer.Text; set => txtCrntVer.Text = value; }

        /// <summary>
        /// Gets the name of the current version
        /// </summary>
        public string CurrentVersion => Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;

        /// <summary>
        /// Sets the name of the available version
        /// </summary>
        public string AvailableVersion { set => txtAvlblVer.Text = value; }

        /// <summary>
        /// Gets or set the visibility of the available version TextView
        /// </summary>
        public bool AvailableVersionVisible { set => txtAvlblVer.Visibility = value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone; }

        /// <summary>
        /// Gets the absolute path  of the external storage directory
        /// </summary>
        public string ExternalStorage => global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

        /// <summary>
        /// Gets whether the application has been granted storage permission
        /// </summary>
        public bool StoragePermissionGranted => ContextCompat.CheckSelfPermission(Context, global::Android.Manifest.Permission.WriteExternalStorage) == global::Android.Content.PM.Permission.Granted &&
                                        ContextCompat.CheckSelfPermission(Context, global::Android.Manifest.Permission.ReadExternalStorage) == global::Android.Content.PM.Permission.Granted;

        /// <summary>
        /// Initializes a new instance of AboutDialog class
        /// </summary>
        /// <param name="context">The current Activity instance</param>
        public AboutDialog(Context context)
        {
            // Context is assigned before the worker is created, because the worker is handed this
            // instance and reads members that depend on Context.
            Context = context;

            _worker = new AboutWorker(this);
        }

        /// <summary>
        /// Performs needed initialization of this instance.
        /// </summary>
        public void Initialize()
        {
            // The view is inflated with no parent because the AlertDialog built in Show becomes
            // its parent.
            view = global::Android.Views.LayoutInflater.FromContext(Context).Inflate(Resource.Layout.about, null);
            txtCrntVer = view.FindViewById<TextView>(Resource.Id.txtCrntVer);
            txtAvlblVer = view.FindViewById<TextView>(Resource.Id.txtAvlblVer);
            btnDwnld = view.FindViewById<ImageButton>(Resource.Id.btnDwnld);
            btnFsbk = view.FindViewById<ImageButton>(Resource.Id.btnFsbk);
            btnCloz = view.FindViewById<Button>(Resource.Id.btnCloz);
            btnEmail = view.FindViewById<ImageButton>(Resource.Id.btnEmail);

            // Every button only forwards to the worker. What the buttons do is decided there, not
            // in this class.
            this.btnCloz.Click += (s, e) => _worker.Close();
            this.btnFsbk.Click += (s, e) => _worker.VisitFacebookPage();
            this.btnEmail.Click += (s, e) => _worker.EmailMe();
            this.btnDwnld.Click += (s, e) => _worker.DownloadTheApplication();
        }

        /// <summary>
        /// Runs the given action on the UI thread.
        /// This method is only needed when performing tasks outside of the UI thread
        /// </summary>
        /// <param name="act">The Action to run on the UI thread</param>
        public void RunOnUi(System.Action act) => ((Activity)Context).RunOnUiThread(act);

        /// <summary>
        /// Notifies the user that the application has been successfully downloaded.
        /// </summary>
        public void NotifyDownloadFinished() => NotificationManagerCompat.From(Context).Notify(0, this.prgrsNotification.SetProgress(0, 0, false)
                                                             .SetOngoing(false)
                                                             .SetAutoCancel(true)
                                                             .SetContentText("Done")
                                                             .SetOnlyAlertOnce(false)
                                                             .Build());

        /// <summary>
        /// Manages the AboutDialog UI After the application is successfully downloaded.
        /// </summary>
        public void DownloadSucceeded()
        {
            // Update the notification.
            NotificationManagerCompat.From(Context).Notify(0, prgrsNotification.SetContentText("Application downloaded successfully").Build());

            // The toast confirms the download in the app even if the notification goes unseen.
            Toast.MakeText(Context, "Application downloaded", ToastLength.Long).Show();

            // Trigger events as defined by the android system to install and apk file.
            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(FileProvider.GetUriForFile(Context, Context.PackageName + ".fileprovider", new Java.IO.File(System.IO.Path.Combine(ExternalStorage,"download", "Remaining.apk"))), "application/vnd.android.package-archive");
            // GrantReadUriPermission lets the package installer read the content URI. NewTask
            // allows the start when Context is not an Activity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
            Context.StartActivity(intent);
        }

        /// <summary>
        /// Notifies the user that the application download progress has changed
        /// </summary>
        /// <param name="progressPercentage">Gets or sets an int instance representing the percentage progress already done</param>
        /// <param name="bytesReceived">Gets or sets a long instance representing the number of bytes already received, 
        /// relative to the <paramref name="totalBytesToReceive"/></param>
        /// <param name="totalBytesToReceive">Gets or sets a long instance representing the total size of the application file</param>
        public void FileDownloadProgressChanged(int progressPercentage, long bytesReceived, long totalBytesToReceive) => NotificationManagerCompat.From(Context).Notify(0, prgrsNotification.SetOngoing(true)
                                                                                                                                .SetProgress(100, progressPercentage, false)
                                                                                                                                .SetContentText($"{(bytesReceived / 1024d / 1024d):0.00}" + " MB / " + $"{(totalBytesToReceive / 1024d / 1024d):0.00} MB")
                                                                                                                                .Build());

        /// <summary>
        /// Triggers a download notification on the current context.
        /// </summary>
        /// <param name="notificationChannelName">Gets or sets a unique display name of the notification channel</param>
        /// <param name="notificationChannelId">Gets or sets a unique Id representing the notification channel</param>
        public void StartDownloadNotification(string notificationChannelName, string notificationChannelId)
        {
            // Calling this again is harmless, because creating a channel whose id already exists
            // does not duplicate it. The notification posted below uses id 0 and so replaces any
            // notification this class posted earlier.
            NotificationManager notificationManager = NotificationManager.FromContext(Context);
            // Create the notification channel, but only on API 26+ because the NotificationChannel class is new and not in the support library
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)

                notificationManager.CreateNotificationChannel(new
                          NotificationChannel(notificationChannelId, notificationChannelName, NotificationImportance.Default));

            // create notification
            prgrsNotification = new NotificationCompat.Builder(Context, notificationChannelId)
                                                                .SetAutoCancel(false)
                                                                .SetContentText("Preparing for download")
                                                                .SetContentTitle("Downloading 'Remaining'")
                                                                .SetOngoing(true)
                                                                .SetOnlyAlertOnce(true)
                                                                .SetSmallIcon(Resource.Drawable.notification)
                                                                .SetLargeIcon(BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.icon))
                                                                .SetProgress(100, 1, false);

            // show the notification
            notificationManager.Notify(0, prgrsNotification.Build());
        }

        /// <summary>
        /// Shows the about page.
        /// </summary>
        public void Show()
        {
            // The dialog is built only once and then reused. The inflated view can belong to only
            // one parent, so a second dialog built around the same view would fail when shown.
            if (dialog == null)
                dialog = new Builder(Context)
                            .SetView(view)
                            .SetCancelable(false)
                            .Create();
            // view must already exist, so Initialize has to run before the first Show.
            dialog.Show();
        }

        /// <summary>
        /// Notifies the user that the update check has failed.
        /// </summary>
        /// <param name="error">Gets or sets a string instance containing the exception log</param>
        public void UpdateCheckFailed(string error)
        {
            // An update check can fail before any download has started, when no progress
            // notification exists yet. The notification update is skipped in that case and the
            // error dialog below is still shown.
            if (prgrsNotification != null)
            // Update the notification.
            NotificationManagerCompat.From(Context).Notify(0, prgrsNotification.SetProgress(0, 0, false)
                                                                                .SetContentText(error)
                                                                                .SetContentTitle("Apllication download failed")
                                                                                .SetOngoing(false)
                                                                                .Build());

            // Show the dialog.
            new DarkAlertDialog.Builder(Context).SetTitle("Error while checking for the update")
                                                .SetCancelable(false)
                                                .SetMessage("Log:\n" + error)
                                                .SetNegativeButton("Close", () => { })
                                                .SetPositiveButton("Try Again", () => _worker.CheckUpdateAndDownload(() => _worker.DownloadTheApplication()))
                                                .Create()
                                                .Show();
        }

        /// <summary>
        /// Notifies the user that a new release is available.
        /// </summary>
        /// <param name="newRelease">Gets or sets a string instance representing the new release</param>
        /// <param name="notificationChannelName">Gets or sets a unique display name of the notification channel</param>
        /// <param name="notificationChannelId">Gets or sets a unique Id representing the notification channel</param>
        public void NotifyNewRelease(string newRelease, string notificationChannelName, string notificationChannelId, string updateMsg)
        {
            // This also posts under id 0, so a new-release notice replaces a download progress
            // notification and the reverse.
            NotificationManager notificationManager = NotificationManager.FromContext(Context);

            // Create the notification channel, but only on API 26+ because the NotificationChannel class is new and not in the support library
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                notificationManager.CreateNotificationChannel(new NotificationChannel(notificationChannelId, notificationChannelName, NotificationImportance.Default));

            // create notification
            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(Context, notificationChannelId)
                                                                .SetAutoCancel(false)
                                                                .SetStyle(new NotificationCompat.BigTextStyle().BigText(updateMsg).SetSummaryText("New Release Detected"))
                                                                .SetContentTitle($"Version {newRelease} is now available for download (Expand for details)")
                                                                .SetSmallIcon(Resource.Drawable.download)
                                                                .SetLargeIcon(BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.icon));

            // show the notification
            notificationManager.Notify(0, notificationBuilder.Build());
        }

        /// <summary>
        /// Shows an alert dialog that notifies the user of a new message
        /// </summary>
        /// <param name="newRelease">Gets or sets a string instance representing the available version</param>
        /// <param name="updateMessage">Gets or sets a string instance representing the update message 
        /// to be shown to the user</param>
        public void ShowUpdateMessageDialog(string newRelease, string updateMessage) => new DarkAlertDialog.Builder(Context).SetTitle($"Download new release {newRelease} now? ")
                                                .SetCancelable(false)
                                                .SetMessage(updateMessage)
                                                .SetNegativeButton("Later", () => { })
                                                .SetPositiveButton("Update Now", () => _worker.DownloadTheApplication())
                                                .Create()
                                                .Show();

        /// <summary>
        /// Sets the image resource of the download button to new release
        /// </summary>
        public void SetBtnImageToNewRelease() => btnDwnld.SetImageResource(Resource.Drawable.existNewVersion);

        /// <summary>
        /// Requests for storage permission
        /// </summary>
        public void RequestPermission() => new DarkAlertDialog.Builder(Context).SetTitle("Permission required")
                                                             .SetMessage("In order to be able to download or update the application please grant us storage permission")
                                                             .SetNegativeButton("Deny", () => { })
                                                             .SetPositiveButton("Grant Permission", () => ActivityCompat.RequestPermissions((Activity)Context, new string[]
                                                                { global::Android.Manifest.Permission.WriteExternalStorage, global::Android.Manifest.Permission.ReadExternalStorage }, 1234))
                                                             .Create()
                                                             .Show();

        /// <summary>
        /// Shows an error dialog stating that there is an error downloading the update.
        /// </summary>
        /// <param name="message">Gets or sets a string instance representing the error message</param>
        public void ViewDownloadError(string message)
        {
            // The dialog reports the error in the app. The notification below turns the ongoing
            // progress entry into a dismissable error entry.
            new DarkAlertDialog.Builder(Context).SetTitle("Error downloading the application")
                                                .SetMessage("Log:\n" + message)
                                                .SetNegativeButton("Ok", () => { })
                                                .Create()
                                                .Show();

            // SetProgress(0, 0, false) removes the progress bar. SetOngoing(false) and
            // SetAutoCancel(true) let the user swipe the entry away or tap it to clear it.
            // SetOnlyAlertOnce(false) lets this final update alert again, even though the progress
            // updates were silent.
            NotificationManagerCompat.From(Context).Notify(0, prgrsNotification.SetProgress(0, 0, false)
                                                                .SetOngoing(false)
                                                                .SetAutoCancel(true)
                                                                .SetContentTitle($"Error dpwnloading the app")
                                                                .SetContentText(message)
                                                                .SetOnlyAlertOnce(false)
                                                                .Build());
        }

        /// <summary>
        /// Hides the about page.
        /// </summary>
        public void Dismiss() => dialog.Dismiss();

        /// <summary>
        /// Redirects the user to the given URL to view.
        /// </summary>
        /// <param name="url">Gets or sets a string representation of the url to view</param>
        public void VisitURL(string url) => Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url)));

        /// <summary>
        /// Opens email window for the user to send an email.
        /// </summary>
        /// <param name="email">Gets or sets a string representation of the email to send</param>
        /// <param name="title">Gets or sets a string instance representing the title of the email window</param>
        public void SendEmail(string email, string title)
        {
            // Uri.FromParts encodes the address. ActionSendto with a mailto URI limits the chooser
            // to apps that handle email.
            var emailIntent = new Intent(Intent.ActionSendto, global::Android.Net.Uri.FromParts("mailto", email, null));
            this.Context.StartActivity(Intent.CreateChooser(emailIntent, title));
        }
    }
}
