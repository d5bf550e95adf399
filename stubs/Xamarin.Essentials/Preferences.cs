// Stand-in for Xamarin.Essentials Preferences: key/values kept in preferences.json in the app's data
// folder ($SOLVERIO_DATA_DIR, else LocalApplicationData/SolveRio), re-read on every Get and written on every Set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object _lock = new object();

        /// <summary>The file the values live in.</summary>
        public static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("SOLVERIO_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolveRio");
                return Path.Combine(dir, "preferences.json");
            }
        }

        public static bool ContainsKey(string key) { lock (_lock) return Read().ContainsKey(key); }

        public static void Remove(string key) => Update(d => d.Remove(key));

        public static void Clear() => Update(d => d.Clear());

        /// <summary>
        /// There are no overloads taking a sharedName, unlike Xamarin.Essentials, so every value
        /// shares the one file.
        /// </summary>
        public static string Get(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public static long Get(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        public static float Get(string key, float defaultValue) => Get(key, defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));
        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

        /// <summary>Setting a string to null removes the key.</summary>
        public static void Set(string key, string value) => Update(d => { if (value == null) d.Remove(key); else d[key] = value; });
        public static void Set(string key, bool value) => Store(key, value.ToString());
        public static void Set(string key, int value) => Store(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, long value) => Store(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Store(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, float value) => Store(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void Set(string key, DateTime value) => Store(key, value.ToString("O", CultureInfo.InvariantCulture));

        private static T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            string text;
            lock (_lock)
            {
                if (!Read().TryGetValue(key, out text))
                    return defaultValue;
            }
            try { return parse(text); }
            catch (FormatException) { return defaultValue; }
        }

        private static void Store(string key, string text) => Update(d => d[key] = text);

        private static void Update(Action<Dictionary<string, string>> change)
        {
            lock (_lock)
            {
                var values = Read();
                change(values);
                var path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }

        private static Dictionary<string, string> Read()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}
