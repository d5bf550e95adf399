// Stand-in for the Java bindings of Mono.Android: Java.Lang.Object, Java.IO.File, Java.Text.SimpleDateFormat and
// Java.Util.Date, handing on to System.IO and System.DateTime.
using System;
using System.Globalization;
using System.IO;

namespace Java.Lang
{
    /// <summary>Base of the bound Java objects; holds no native peer here.</summary>
    public class Object : IDisposable
    {
        public void Dispose() { }
    }

    public interface ICharSequence
    {
        string ToString();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) => Path = pathname;

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        /// <summary>Creates an empty file named prefix + random digits + suffix in <paramref name="directory"/>.</summary>
        public static File CreateTempFile(string prefix, string suffix, File directory)
        {
            var dir = directory?.AbsolutePath ?? System.IO.Path.GetTempPath();
            Directory.CreateDirectory(dir);
            string path;
            do path = System.IO.Path.Combine(dir, prefix + Random.Shared.NextInt64(1L << 40) + (suffix ?? ".tmp"));
            while (System.IO.File.Exists(path));
            System.IO.File.WriteAllBytes(path, Array.Empty<byte>());
            return new File(path);
        }

        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public Date() => Value = DateTime.Now;

        internal DateTime Value { get; }
    }
}

namespace Java.Text
{
    /// <summary>The pattern letters used here (y, M, d, H, m, s) mean the same in .NET.</summary>
    public class SimpleDateFormat : Java.Lang.Object
    {
        private readonly string _pattern;

        public SimpleDateFormat(string pattern) => _pattern = pattern;

        public string Format(Java.Util.Date date) => date.Value.ToString(_pattern, CultureInfo.InvariantCulture);
    }
}
