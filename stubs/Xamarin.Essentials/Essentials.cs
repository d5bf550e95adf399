// Stand-in for Xamarin.Essentials (VersionTracking, Browser, Launcher, Email, Permissions): what the
// phone would open is reported as one console line and kept in Reported.Lines.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Lines reported by Browser, Launcher and Email; lock on Lines to read it.</summary>
    public static class Reported
    {
        public static readonly List<string> Lines = new List<string>();

        public static Task Add(string line)
        {
            lock (Lines)
                Lines.Add(line);
            Console.WriteLine(line);
            return Task.CompletedTask;
        }
    }

    /// <summary>The entry assembly's version: "Major.Minor" and the build number (1 when it has none).</summary>
    public static class VersionTracking
    {
        private static Version AppVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);

        public static string CurrentVersion => AppVersion.Major + "." + AppVersion.Minor;

        public static string CurrentBuild => Math.Max(AppVersion.Build, 1).ToString();
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Reported.Add("[browser] " + uri);
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => Reported.Add("[launcher] " + uri);
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public List<string> Cc { get; set; } = new List<string>();
        public List<string> Bcc { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message) =>
            Reported.Add("[email] to=" + string.Join(",", message.To ?? new List<string>()) + " subject=" + message.Subject);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    /// <summary>Runtime permissions need the phone; nothing is asked here.</summary>
    public static class Permissions
    {
    }
}
