// Stand-in for Mono.Android (Android.Content, Android.Content.PM, Android.OS, Android.Net, Android.Provider,
// Android.Runtime): the context, intents, the content resolver over the phone's files, and the package manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    /// <summary>What an activity or the application reaches the phone through.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public PackageManager PackageManager { get; } = new PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>The app's own folder of <paramref name="type"/> files in the phone's data folder (created).</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            // The folder lies under Phone.DataDirectory on the host rather than the app's external
            // storage on a device, and no package name is part of the path.
            var dir = Path.Combine(Phone.DataDirectory, "files", type ?? string.Empty);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        /// <summary>The value of Resources/values/strings.xml for the Resource.String constant.</summary>
        public string GetString(int resId) => Phone.Resources.GetString(resId);

        /// <summary>No other app runs here: the intent is reported.</summary>
        public virtual void StartActivity(Intent intent) => Phone.Report("[intent] " + intent);
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }

        public Intent(string action) => Action = action;

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        /// <summary>Null until an extra is put, as on Android.</summary>
        public Bundle Extras { get; private set; }

        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        internal Intent Put(string name, object value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);

        public override string ToString() => "Intent {" + (Action == null ? "" : " act=" + Action) + (Type == null ? "" : " typ=" + Type)
            + (Package == null ? "" : " pkg=" + Package) + (Data == null ? "" : " dat=" + Data) + (Extras == null ? "" : " extras=" + Extras) + " }";
    }

    /// <summary>Resolves the phone's content and file URIs to its files.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>The MIME type, from the file's extension.</summary>
        public string GetType(Android.Net.Uri uri) => Path.GetExtension(uri.Path).ToLowerInvariant() switch
        {
            ".png" => "image/png",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".gif" => "image/gif",
            ".pdf" => "application/pdf",
            ".txt" => "text/plain",
            _ => "application/octet-stream"
        };

        /// <summary>
        /// Any scheme is opened as a plain file at Path, so a content URI never goes through a
        /// content provider here as it would on Android.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        /// <summary>-1 for the positive button.</summary>
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, LayoutDirection = 0x2000 }

    [Flags]
    public enum PackageInfoFlags { MetaData = 0x80 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public bool Enabled { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>Throws <see cref="NameNotFoundException"/> when the package is not in <see cref="Phone.InstalledPackages"/>.</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) =>
            Phone.InstalledPackages.Contains(packageName) ? new ApplicationInfo { PackageName = packageName, Enabled = true }
                : throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Only values that derive from Java.Lang.Object come back, so a string or string array put
        /// with PutExtra gives null here, whereas Android's Bundle returns such extras.
        /// </summary>
        public Java.Lang.Object Get(string key) => Value(key) as Java.Lang.Object;

        internal object Value(string key) => _values.TryGetValue(key, out var value) ? value : null;

        internal void Put(string key, object value) => _values[key] = value;

        public override string ToString() =>
            "{" + string.Join(", ", _values.Select(kv => kv.Key + "=" + (kv.Value is string[] a ? "[" + string.Join(", ", a) + "]" : kv.Value))) + "}";
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        private readonly string _authority;

        private Uri(string scheme, string authority, string path)
        {
            Scheme = scheme;
            _authority = authority;
            Path = path;
        }

        public string Scheme { get; }

        /// <summary>Here always the file's absolute path.</summary>
        public string Path { get; }

        public static Uri FromFile(Java.IO.File file) => new Uri("file", string.Empty, file.AbsolutePath);

        /// <summary>
        /// The path is made absolute and kept as Path. On Android a content URI's path is whatever
        /// the provider chose and need not name a file.
        /// </summary>
        internal static Uri Content(string authority, string path) => new Uri("content", authority, System.IO.Path.GetFullPath(path));

        public override string ToString() => Scheme + "://" + _authority + Path;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>The app is the only resource package on this phone, so no library ids need renumbering.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: each line is reported on the phone's console as <c>[log] D/tag: message</c>.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        private static int Write(string priority, string tag, string msg)
        {
            Phone.Report($"[log] {priority}/{tag}: {msg}");
            // Android's Log methods return the number of bytes written, while this stub always
            // returns 0.
            return 0;
        }
    }
}
