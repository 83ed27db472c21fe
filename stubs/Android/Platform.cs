// Stand-in for Mono.Android's Android.OS, Android.Graphics, Android.Net, Java.IO and Java.Net, and for
// Xamarin.Essentials' Preferences (kept in a file in the device's storage): only what the app calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.Res;
using Android.StandIn;

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at P, unlike Android, which reports the API level of the running device.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.Current.DirectoryOf("sdcard"));
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Transparent => new Color();
    }

    public class Bitmap
    {
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id) => new Bitmap();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        internal string Name { get; set; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }

    public class InsetDrawable : Drawable
    {
        public InsetDrawable(Drawable drawable, int insetLeft, int insetTop, int insetRight, int insetBottom)
        {
        }
    }

    public class AnimationDrawable : Drawable
    {
        public void Start()
        {
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _uri;

        private Uri(string uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        /// <summary>
        /// Joins the parts without encoding them, unlike Android's FromParts, which encodes the
        /// scheme-specific part and the fragment.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        public override string ToString() => _uri;
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname)
        {
            // GetFullPath resolves . and .. segments, which Java's getAbsolutePath leaves in
            // place.
            AbsolutePath = Path.GetFullPath(pathname);
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Net
{
    public class UnknownHostException : System.Exception
    {
    }
}

// Namespaces the app names only in a using
namespace Java.Lang { internal class Placeholder { } }
namespace Java.Util { internal class Placeholder { } }
namespace Android.Runtime { public static class ResourceIdManager { public static void UpdateIdValues() { } } }
namespace Android.Speech.Tts { internal class Placeholder { } }

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static string FileName => Path.Combine(Device.Current.DirectoryOf("shared_prefs"), "preferences");

        private static Dictionary<string, string> Load() => File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool Get(string key, bool defaultValue) => Load().TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;

        public static void Set(string key, bool value)
        {
            var preferences = Load();
            preferences[key] = value.ToString();
            File.WriteAllLines(FileName, preferences.Select(p => p.Key + "=" + p.Value));
        }
    }
}
