// Stand-in for Mono.Android's Android.App and Android.Content, and for the Android Support libraries
// (Android.Support.V7.App, Android.Support.V4.App, Android.Support.V4.Content): only what the app calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewTask = 0x10000000 }

    public abstract class Context
    {
        public Java.IO.File FilesDir => new Java.IO.File(Device.Current.DirectoryOf("files"));
        public string PackageName => Device.Current.Manifest.Attribute("package")?.Value;
        public PackageManager PackageManager { get; } = new PackageManager();
        public Res.Resources Resources { get; } = new Res.Resources();

        public void StartActivity(Intent intent) => Device.Current.StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private string _action, _type, _title;
        private Android.Net.Uri _data;
        private Intent _target;
        private ActivityFlags _flags;

        internal Type Component { get; }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            _action = action;
            _data = uri;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent PutExtra(string name, int value)
        {
            _extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var value) ? (int)value : defaultValue;

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            _data = data;
            _type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            _flags = flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { _target = target, _title = title };

        public override string ToString() => _target != null ? $"{_action} \"{_title}\" {_target}" : string.Join(" ", new[] { _action, _data?.ToString(), _type, _flags == 0 ? null : _flags.ToString() }.Where(s => s != null));
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = Device.Current.Manifest.Attribute(Device.AndroidNs + "versionName")?.Value };
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        internal View Content { get; private set; }

        public void SetContentView(int layoutResID) => Content = LayoutInflater.From(this).Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);
        public void Finish() => Device.Current.Finish(this);
        public void FinishAffinity() => Device.Current.FinishAll();
        /// <summary>
        /// Always posts the action to the looper, unlike Android, which runs it at once when called
        /// on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Device.Current.Looper.Post(_ => action(), null);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void Create()
        {
            OnCreate(null);
            OnResume();
        }

        internal void Resume() => OnResume();
    }

    // A window the device shows over the activities while it is showing
    public class Dialog
    {
        internal Context Context { get; set; }
        internal View View { get; set; }
        internal bool Cancelable { get; set; } = true;

        public Window Window { get; } = new Window();

        public void Show()
        {
            if (!Device.Current.Dialogs.Contains(this))
                Device.Current.Dialogs.Add(this);
        }

        public void Dismiss() => Device.Current.Dialogs.Remove(this);
        public void Cancel() => Dismiss();

        // What the AlertDialog builders of Android.App and of the Support library share
        public abstract class Builder<TBuilder, TDialog> where TBuilder : Builder<TBuilder, TDialog> where TDialog : Dialog, new()
        {
            private readonly TDialog _dialog = new TDialog();

            protected Builder(Context context)
            {
                _dialog.Context = context;
            }

            public TBuilder SetView(View view)
            {
                _dialog.View = view;
                return (TBuilder)this;
            }

            public TBuilder SetCancelable(bool cancelable)
            {
                _dialog.Cancelable = cancelable;
                return (TBuilder)this;
            }

            /// <summary>
            /// Returns the same dialog on every call, unlike Android, where each Create builds a
            /// new dialog.
            /// </summary>
            public TDialog Create() => _dialog;
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder : Builder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context)
            {
            }
        }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
        }
    }

    public class Notification
    {
        internal string Title, Text;
        internal int Max, Progress;

        public override string ToString() => $"{Title} | {Text}" + (Max > 0 ? $" | progress {Progress}/{Max}" : "");
    }

    public class NotificationManager
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();

        /// <summary>
        /// Does nothing in this stub, while Android registers the channel so that notifications
        /// posted to its id can show.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>
        /// Writes the notification as a line of device output instead of posting it as Android
        /// does.
        /// </summary>
        public void Notify(int id, Notification notification) => Device.Current.Write($"notification {id}: {notification}");
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }

    public class AlertDialog : Android.App.Dialog
    {
        public class Builder : Builder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context)
            {
            }
        }
    }
}

namespace Android.Support.V4.App
{
    public class NotificationCompat
    {
        public class Style
        {
            internal string Text;
        }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }

            /// <summary>
            /// Drops the summary text, which Android shows with the expanded notification.
            /// </summary>
            public BigTextStyle SetSummaryText(string text) => this;
        }

        public class Builder
        {
            private readonly Android.App.Notification _notification = new Android.App.Notification();

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetStyle(Style style)
            {
                _notification.Text = _notification.Text ?? style.Text;
                return this;
            }

            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                _notification.Max = max;
                _notification.Progress = progress;
                return this;
            }

            /// <summary>
            /// These setters ignore their arguments and the built notification keeps none of them,
            /// unlike the Android builder, which applies each flag and icon.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetOngoing(bool ongoing) => this;
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;

            public Android.App.Notification Build() => new Android.App.Notification { Title = _notification.Title, Text = _notification.Text, Max = _notification.Max, Progress = _notification.Progress };
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Android.App.Notification notification) => Android.App.NotificationManager.FromContext(null).Notify(id, notification);
    }

    public class ActivityCompat
    {
        // The device's user accepts what the manifest declares
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            Device.Current.Write("permission request: " + string.Join(", ", permissions));
            var declared = Device.Current.Manifest.Elements("uses-permission").Select(e => e.Attribute(Device.AndroidNs + "name")?.Value);
            // Grants at once and reports nothing back, unlike Android, which asks the user
            // asynchronously and delivers the outcome to the activity's
            // OnRequestPermissionsResult.
            Device.Current.Granted.UnionWith(permissions.Intersect(declared));
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Device.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public class FileProvider
    {
        // A content URI under the first root of the provider's paths resource (in the manifest) that holds the file
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var provider = Device.Current.Manifest.Descendants("provider").First(p => p.Attribute(Device.AndroidNs + "authorities")?.Value == authority);
            var paths = provider.Element("meta-data").Attribute(Device.AndroidNs + "resource").Value.Replace("@xml/", "");
            // Only external-path roots are searched, unlike the real FileProvider, which also maps
            // files-path, cache-path and other roots.
            foreach (var root in Device.Current.Xml(paths).Elements("external-path"))
            {
                var relative = Path.GetRelativePath(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, root.Attribute("path").Value), file.AbsolutePath);
                if (!relative.StartsWith(".."))
                    return Android.Net.Uri.Parse($"content://{authority}/{root.Attribute("name").Value}/{relative}");
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
        }
    }
}
