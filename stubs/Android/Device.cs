// Stand-in for the Android device: it runs the app's activities and dialogs on a looper UI thread, keeps its storage
// in a folder (the REMAINING_DEVICE_STORAGE setting), writes what leaves the app to its output, takes device input
// (tap, type, pick, item, back) and prints the screen. Plain: nothing is rendered.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    public class Device
    {
        public static Device Current { get; private set; }

        public string Storage { get; }
        public List<string> Output { get; } = new List<string>();
        public event Action<string> Written;
        public TimeSpan Bound { get; set; } = TimeSpan.FromSeconds(30);
        public bool Running => Activities.Count > 0;

        internal Looper Looper { get; } = new Looper();
        internal List<Activity> Activities { get; } = new List<Activity>();
        internal List<Dialog> Dialogs { get; } = new List<Dialog>();
        internal HashSet<string> Granted { get; } = new HashSet<string>();
        internal XElement Manifest { get; private set; }
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private Type _resource;
        private string _appDirectory;

        public Device(string storage = null)
        {
            Storage = Path.GetFullPath(storage ?? System.Environment.GetEnvironmentVariable("REMAINING_DEVICE_STORAGE") ?? "device");
            Directory.CreateDirectory(Storage);
            Current = this;
        }

        // Starts the app's [Activity(MainLauncher = true)] class and returns the screen
        public string Launch(Assembly app)
        {
            _resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            _appDirectory = Path.GetDirectoryName(app.Location);
            Manifest = XElement.Load(Path.Combine(_appDirectory, "AndroidManifest.xml"));
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => StartActivity(new Intent(null, launcher)));
            return Screen();
        }

        // Device input, as the host and the tests give it; returns the screen once the app is idle
        public string Input(string line)
        {
            var words = line.Trim().Split(' ', 3);
            var view = words.Length > 1 ? Find(words[1]) : null;
            Action action = words[0] switch
            {
                "tap" => () =>
                {
                    if (view.Enabled && view.Visibility == ViewStates.Visible)
                        view.PerformClick();
                },
                "type" => () => ((EditText)view).Text = words.Length > 2 ? words[2] : "",
                "pick" => Pick((Spinner)view, words[2]),
                "item" => () => ((ListView)view).PerformItemClick(int.Parse(words[2])),
                "back" => Back,
                _ => throw new ArgumentException("unknown input: " + line)
            };
            Run(action);
            return Screen();
        }

        private static Action Pick(Spinner spinner, string item)
        {
            var position = Enumerable.Range(0, spinner.Adapter.Count).FirstOrDefault(i => spinner.Adapter.ItemAt(i)?.ToString() == item, -1);
            if (position < 0)
                throw new ArgumentException("no item " + item);
            return () => spinner.SetSelection(position);
        }

        private void Back()
        {
            if (Dialogs.Count > 0)
            {
                if (Dialogs.Last().Cancelable)
                    Dialogs.Last().Cancel();
            }
            else if (Running)
            {
                Activities.Last().Finish();
            }
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine(Running ? "activity " + Activities.Last().GetType().Name : "no activity");
            Describe(Activities.LastOrDefault()?.Content, screen);
            foreach (var dialog in Dialogs)
            {
                screen.AppendLine("dialog");
                Describe(dialog.View, screen);
            }
            return screen.ToString();
        }

        public void Write(string line)
        {
            line = line.Replace("\n", "\\n");
            lock (Output)
                Output.Add(line);
            Written?.Invoke(line);
        }

        internal void StartActivity(Intent intent)
        {
            // An intent without a component is only written to the output here. Android instead
            // resolves it against the intent filters of installed apps, starts the matching
            // activity or throws ActivityNotFoundException.
            if (intent.Component == null)
            {
                // An intent for another app
                Write("intent: " + intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            // The activity below is neither paused nor stopped when a new one starts, while
            // Android pauses it before creating the new one.
            Activities.Add(activity);
            activity.Create();
        }

        internal void Finish(Activity activity)
        {
            var top = Activities.LastOrDefault() == activity;
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
            if (top && Running)
                Activities.Last().Resume();
        }

        internal void FinishAll()
        {
            Activities.Clear();
            Dialogs.Clear();
        }

        internal int IdOf(string name) => (int?)_resource.GetNestedType("Id").GetField(name)?.GetValue(null) ?? throw new ArgumentException("no id " + name);

        internal string NameOf(string type, int value) => _resource.GetNestedType(type).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;

        internal XElement Layout(int layout) => XElement.Load(Path.Combine(_appDirectory, "Resources", "layout", NameOf("Layout", layout) + ".xml"));

        internal XElement Xml(string name) => XElement.Load(Path.Combine(_appDirectory, "Resources", "xml", name + ".xml"));

        internal Drawable Drawable(string name)
        {
            var file = Path.Combine(_appDirectory, "Resources", "drawable", name + ".xml");
            return File.Exists(file) && XElement.Load(file).Name.LocalName == "animation-list" ? new AnimationDrawable { Name = name } : new Drawable { Name = name };
        }

        internal string DirectoryOf(string name)
        {
            var directory = Path.Combine(Storage, name);
            Directory.CreateDirectory(directory);
            return directory;
        }

        private View Find(string id)
        {
            var window = Dialogs.Count > 0 ? Dialogs.Last().View : Activities.LastOrDefault()?.Content;
            return window?.FindViewById(IdOf(id)) ?? throw new ArgumentException($"no view {id} on the top window");
        }

        private void Describe(View view, StringBuilder screen)
        {
            if (view == null)
                return;
            var name = view.Id == 0 ? null : NameOf("Id", view.Id);
            if (name != null)
                screen.AppendLine($"  {name} {view.Describe()}{(view.Enabled ? "" : " disabled")}{(view.Visibility == ViewStates.Visible ? "" : " " + view.Visibility.ToString().ToLower())}");
            if (view is ViewGroup group)
                foreach (var child in group.Children)
                    Describe(child, screen);
        }

        private void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Looper);
            try
            {
                Looper.Post(_ => action(), null);
                if (!Looper.RunUntilIdle(Bound, e => Write("crash: " + e)))
                    Write("not idle after " + Bound);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }

    // The UI thread's looper: it runs what is posted to it, and counts the async operations (async void) it starts
    public class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int _operations;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
        public override void OperationStarted() => Interlocked.Increment(ref _operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
        public override SynchronizationContext CreateCopy() => this;

        internal bool RunUntilIdle(TimeSpan bound, Action<Exception> crash)
        {
            var end = DateTime.UtcNow + bound;
            while (DateTime.UtcNow < end)
            {
                if (_queue.TryTake(out var work, 10))
                {
                    try
                    {
                        work.Item1(work.Item2);
                    }
                    catch (Exception e)
                    {
                        crash(e);
                    }
                }
                else if (Volatile.Read(ref _operations) <= 0 && _queue.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
