// Stand-in for AndroidX (Core: HtmlCompat, FileProvider; Fragment: FragmentActivity, FragmentManager, DialogFragment).
using System;
using System.Net;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;

        /// <summary>The text the HTML shows: line breaks kept, tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source, int flags)
        {
            var text = Regex.Replace(source ?? string.Empty, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            return new SpannedString(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty)));
        }
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content URI of the file; the authority must be a provider declared in the app's AndroidManifest.xml.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Phone.Resources.Authorities.Contains(authority) ? Android.Net.Uri.Content(authority, file.AbsolutePath)
                : throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity() => SupportFragmentManager = new FragmentManager(this);

        public FragmentManager SupportFragmentManager { get; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(FragmentActivity activity) => Activity = activity;

        internal FragmentActivity Activity { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public string Tag { get; internal set; }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>Attaches the fragment to the manager's activity and shows the dialog it creates.</summary>
        public void Show(FragmentManager manager, string tag)
        {
            (Activity, Tag) = (manager.Activity, tag);
            Dialog = OnCreateDialog(null);
            Dialog.Show();
        }

        public void Dismiss() => Dialog?.Dismiss();
    }
}
