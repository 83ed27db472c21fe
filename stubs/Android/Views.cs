// Stand-in for Mono.Android's Android.Views, Android.Widget and Android.Text: views keep their state and raise their
// events; LayoutInflater builds them from the app's layout XML (Resources/layout), ids from the app's Resource.Id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Text;

namespace Android.Text
{
    /// <summary>
    /// These args carry no data in this stub. Xamarin's TextChangedEventArgs exposes Text, Start,
    /// BeforeCount and AfterCount.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Bottom = 80 }

    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public int Id { get; set; }
        public bool Enabled { get; set; } = true;
        public ViewStates Visibility { get; set; }
        /// <summary>
        /// Height is always 0 because nothing is laid out, while on Android it is the view's height
        /// in pixels after layout.
        /// </summary>
        public int Height => 0;
        public Drawable Background { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool Post(Action action)
        {
            Device.Current.Looper.Post(_ => action(), null);
            return true;
        }

        /// <summary>
        /// Always true, whereas Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus() => true;
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator();
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual View FindViewById(int id) => Id == id ? this : null;

        internal virtual string Describe() => GetType().Name;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        internal List<View> Children { get; } = new List<View>();

        public void AddView(View child) => Children.Add(child);
        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    /// <summary>
    /// Nothing is animated: TranslationYBy and SetDuration only return the animator and Start does
    /// nothing, while Android moves the view over the set duration.
    /// </summary>
    public class ViewPropertyAnimator
    {
        public ViewPropertyAnimator TranslationYBy(float value) => this;
        public ViewPropertyAnimator SetDuration(long duration) => this;

        public void Start()
        {
        }
    }

    public class LayoutInflater
    {
        private readonly Context _context;

        private LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        /// <summary>
        /// The inflated view is returned even when it is attached to root, while Android returns
        /// root in that case.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot = true)
        {
            var view = Build(Device.Current.Layout(resource));
            if (root != null && attachToRoot)
                root.AddView(view);
            return view;
        }

        private View Build(XElement element)
        {
            // An element name not listed becomes a plain ViewGroup, where Android instantiates the
            // named class or throws InflateException. Only the five attributes handled below are
            // applied; layout attributes are ignored.
            View view = element.Name.LocalName switch
            {
                "TextView" => new Widget.TextView(_context),
                "EditText" => new Widget.EditText(_context),
                "Button" => new Widget.Button(_context),
                "ImageView" => new Widget.ImageView(_context),
                "ImageButton" => new Widget.ImageButton(_context),
                "Spinner" => new Widget.Spinner(_context),
                "ListView" => new Widget.ListView(_context),
                "LinearLayout" => new Widget.LinearLayout(_context),
                "View" => new View(_context),
                _ => new ViewGroup(_context)
            };
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == Device.AndroidNs))
            {
                var value = attribute.Value;
                switch (attribute.Name.LocalName)
                {
                    case "id":
                        view.Id = Device.Current.IdOf(value.Substring(value.IndexOf('/') + 1));
                        break;
                    case "text":
                        ((Widget.TextView)view).Text = value;
                        break;
                    case "visibility":
                        view.Visibility = Enum.Parse<ViewStates>(value, true);
                        break;
                    case "background":
                        view.Background = Device.Current.Drawable(value.Substring(value.IndexOf('/') + 1));
                        break;
                    case "src":
                        ((Widget.ImageView)view).Drawable = Device.Current.Drawable(value.Substring(value.IndexOf('/') + 1));
                        break;
                }
            }
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }

    public class WindowManagerLayoutParams
    {
        public int WindowAnimations { get; set; }
    }

    /// <summary>
    /// SetBackgroundDrawable and SetGravity change nothing here, unlike Android, where they restyle
    /// and reposition the window.
    /// </summary>
    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public void SetBackgroundDrawable(Drawable drawable)
        {
        }

        public void SetGravity(GravityFlags gravity)
        {
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal override string Describe() => $"{GetType().Name} \"{Text.Replace("\n", "\\n")}\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; set; }

        public void SetImageResource(int resId) => Drawable = Device.Current.Drawable(Device.Current.NameOf("Drawable", resId));

        internal override string Describe() => GetType().Name + (Drawable == null ? "" : " @" + Drawable.Name);
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public virtual BaseAdapter Adapter { get; set; }

        public class ItemSelectedEventArgs : EventArgs
        {
            public int Position { get; internal set; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public int Position { get; internal set; }
        }
    }

    public class Spinner : AdapterView
    {
        private int _position = -1;

        public Spinner(Context context) : base(context)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        // A new adapter selects its first item, and the device reports it after the current work, as after a layout
        public override BaseAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                // Setting a null adapter throws here on value.Count, while Android's Spinner
                // accepts null.
                _position = value.Count > 0 ? 0 : -1;
                if (_position == 0)
                    Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs { Position = _position }));
            }
        }

        public object SelectedItem => _position >= 0 ? Adapter.ItemAt(_position) : null;
        public int SelectedItemPosition => _position;

        public void SetSelection(int position)
        {
            if (position == _position || position < 0 || position >= Adapter.Count)
                return;
            _position = position;
            Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs { Position = position }));
        }

        internal override string Describe() => $"Spinner \"{SelectedItem}\"";
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs { Position = position });

        // Each item the adapter gives, with the texts of its views
        internal override string Describe() => "ListView" + string.Concat(Enumerable.Range(0, Adapter?.Count ?? 0)
            .Select(i => $"\n    {i}: " + string.Join(" | ", Texts(Adapter.GetView(i, null, this)))));

        private static IEnumerable<string> Texts(View view) => view is TextView text ? new[] { text.Text }
            : view is ViewGroup group ? group.Children.Where(c => c.Visibility == ViewStates.Visible).SelectMany(Texts) : Enumerable.Empty<string>();
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// No observers are notified, unlike Android. This ListView needs none, because it queries
        /// the adapter afresh each time the screen is described.
        /// </summary>
        public void NotifyDataSetChanged()
        {
        }

        internal virtual object ItemAt(int position) => null;
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        internal override object ItemAt(int position) => this[position];
    }

    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly IList _objects;

        /// <summary>
        /// textViewResourceId is ignored and convertView is never reused: each item becomes a new
        /// TextView showing the item's ToString(). Android inflates the given layout for each item.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            _context = context;
            _objects = objects;
        }

        public override int Count => _objects.Count;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(_context) { Text = _objects[position]?.ToString() };
        public int GetPosition(object item) => _objects.IndexOf(item);

        internal override object ItemAt(int position) => _objects[position];
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        private string _text;

        /// <summary>
        /// The duration is ignored, and Show writes "toast: " plus the text to the device output
        /// instead of displaying anything.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Device.Current.Write("toast: " + _text);
    }
}
