// Stand-in for Mono.Android (Android.Views, Android.Widget, Android.Graphics, Android.Text, Android.Webkit) and
// FFImageLoading.Cross: the views a layout inflates to, holding their state so the console phone can show and drive them.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Java.Lang;

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public enum ViewFocusability { NotFocusable = 0, Focusable = 1, FocusableAuto = 16 }

    [Flags]
    public enum SoftInput { StateHidden = 2, AdjustResize = 16, AdjustPan = 32 }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action) => Action = action;

        public MotionEventActions Action { get; }
    }

    public class View : Java.Lang.Object
    {
        private IOnTouchListener _touchListener;

        public View(Context context) => Context = context;

        public Context Context { get; }
        public int Id { get; set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        /// <summary>A disabled view takes no taps, as on Android.</summary>
        public bool Enabled { get; set; } = true;
        /// <summary>Null: the drawing cache is never enabled on this phone.</summary>
        public Bitmap DrawingCache => null;

        /// <summary>The id's name in the layout (<c>@+id/name</c>), if it has one.</summary>
        public string IdName { get; internal set; }

        /// <summary>The layout's <c>local:MvxBind</c> text, if any.</summary>
        public string BindingText { get; internal set; }

        public event EventHandler Click;

        /// <summary>
        /// Any value but NotFocusable makes the view focusable here, FocusableAuto included.
        /// Android instead decides a FocusableAuto view's focusability from its other properties,
        /// such as being clickable.
        /// </summary>
        public void SetFocusable(ViewFocusability focusable) => Focusable = focusable != ViewFocusability.NotFocusable;

        public void SetOnTouchListener(IOnTouchListener listener) => _touchListener = listener;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>A finger tap: down and up go to the touch listener; unless it consumed one, the view is clicked.</summary>
        public void PerformTap()
        {
            if (!Enabled)
            {
                Phone.Report($"[phone] #{IdName} is disabled: the tap does nothing");
                return;
            }
            var consumed = _touchListener?.OnTouch(this, new MotionEvent(MotionEventActions.Down)) == true;
            consumed |= _touchListener?.OnTouch(this, new MotionEvent(MotionEventActions.Up)) == true;
            if (!consumed)
                PerformClick();
        }

        /// <summary>What the screen shows of the view, for the console.</summary>
        public virtual string Describe() => string.Empty;

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public System.Collections.Generic.List<View> Children { get; } = new System.Collections.Generic.List<View>();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => _text;
            set
            {
                // Null becomes empty text, as on Android.
                value ??= string.Empty;
                // Unlike Android, which notifies its text watchers on every set, setting the text
                // the view already shows raises no TextChanged here.
                if (_text == value)
                    return;
                _text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler TextChanged;

        /// <summary>
        /// The buffer type is ignored: the text is kept as a plain string.
        /// </summary>
        public void SetText(ICharSequence text, BufferType type) => Text = text?.ToString();

        public override string Describe() => "\"" + Text.Replace("\n", "\\n") + "\"";

        public enum BufferType { Normal, Spannable, Editable }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) => Focusable = Clickable = true;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) => Focusable = Clickable = true;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Bitmap ImageBitmap { get; private set; }
        public int ImageResource { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }

        public void SetImageBitmap(Bitmap bm) => (ImageBitmap, ImageResource, ImageUri) = (bm, 0, null);

        /// <summary>Throws like Android when the drawable is not among the app's resources.</summary>
        public void SetImageResource(int resId)
        {
            Phone.Resources.DrawableName(resId);
            (ImageBitmap, ImageResource, ImageUri) = (null, resId, null);
        }

        public void SetImageURI(Android.Net.Uri uri) => (ImageBitmap, ImageResource, ImageUri) = (null, 0, uri);

        public override string Describe() =>
            ImageBitmap != null ? $"bitmap {ImageBitmap.Width}x{ImageBitmap.Height}"
            : ImageResource != 0 ? "drawable " + Phone.Resources.DrawableName(ImageResource)
            : ImageUri?.ToString() ?? "(no image)";
    }

    public class DatePicker : View
    {
        public DatePicker(Context context) : base(context) { }

        public int Year { get; internal set; }
        /// <summary>0-based, as on Android.</summary>
        public int Month { get; internal set; }
        public int DayOfMonth { get; internal set; }
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        /// <summary>
        /// The duration is ignored, and Show only reports the text; nothing stays on screen as an
        /// Android toast does.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Phone.Report("[toast] " + _text);
    }
}

namespace Android.Graphics
{
    /// <summary>An image known by its size; it keeps the encoded bytes it was decoded from.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly byte[] _encoded;

        internal Bitmap(int width, int height, byte[] encoded) => (Width, Height, _encoded) = (width, height, encoded);

        public int Width { get; }
        public int Height { get; }

        /// <summary>No encoder runs here: the bytes it was decoded from are written whatever the format.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The quality is neither used nor checked, while Android rejects values outside 0 to
            // 100.
            stream.Write(_encoded, 0, _encoded.Length);
            return true;
        }

        public enum CompressFormat { Jpeg, Png, Webp }
    }

    /// <summary>Reads the size of PNG and JPEG data; anything else is not an image (null), as on Android.</summary>
    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName)) : null;

        private static Bitmap Decode(byte[] data) => DecodeByteArray(data, 0, data.Length);

        /// <summary>
        /// Formats that Android also decodes, such as GIF, WebP and BMP, give null here.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var b = new ArraySegment<byte>(data, offset, length);
            int U16(int i) => b[i] << 8 | b[i + 1];
            if (length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new Bitmap(U16(16) << 16 | U16(18), U16(20) << 16 | U16(22), b.ToArray());
            if (length < 4 || b[0] != 0xFF || b[1] != 0xD8)
                return null;
            for (var i = 2; i + 9 < length && b[i] == 0xFF; i += 2 + U16(i + 2))
            {
                var marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return new Bitmap(U16(i + 7), U16(i + 5), b.ToArray());
            }
            return null;
        }
    }
}

namespace Android.Text
{
    public interface ISpanned : ICharSequence { }

    public sealed class SpannedString : Java.Lang.Object, ISpanned
    {
        private readonly string _text;

        public SpannedString(string text) => _text = text;

        public override string ToString() => _text;
    }
}

namespace Android.Webkit
{
    using Android.Views;

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object { }

    public class WebSettings : Java.Lang.Object
    {
        private PluginState _pluginState = PluginState.Off;

        public bool JavaScriptEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool AppCacheEnabled { get; private set; }

        public bool SupportZoom() => true;
        public void SetAppCacheEnabled(bool flag) => AppCacheEnabled = flag;
        public void SetPluginState(PluginState state) => _pluginState = state;
        public PluginState GetPluginState() => _pluginState;

        public enum PluginState { On, OnDemand, Off }
    }

    /// <summary>Renders nothing: a load is reported, and its client sees the page start and finish.</summary>
    public class WebView : View
    {
        private WebViewClient _client;

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        /// <summary>The last URL asked to load.</summary>
        public string Url { get; private set; }
        public WebChromeClient ChromeClient { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void SetWebChromeClient(WebChromeClient client) => ChromeClient = client;
        /// <summary>
        /// Both always report success, while Android returns whether the zoom changed, which is
        /// false at its limit.
        /// </summary>
        public bool ZoomIn() => true;
        public bool ZoomOut() => true;

        public void LoadUrl(string url)
        {
            Url = url;
            Phone.Report($"[webview] #{IdName} loads {url}");
            // Android calls these later, once the page actually loads. Here both run before
            // LoadUrl returns, with a null favicon.
            _client?.OnPageStarted(this, url, null);
            _client?.OnPageFinished(this, url);
        }

        public override string Describe() => Url ?? "(blank)";
    }
}

namespace FFImageLoading.Cross
{
    public class MvxCachedImageView : Android.Widget.ImageView
    {
        private string _imagePath;

        public MvxCachedImageView(Context context) : base(context) { }

        /// <summary>The image's source (a URL, a file or "res:drawable"); it replaces what the view showed.</summary>
        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;
                SetImageURI(null);
            }
        }

        public override string Describe() => ImageBitmap == null && ImageResource == 0 && ImageUri == null && ImagePath != null ? ImagePath : base.Describe();
    }
}
