// Stand-in for Mono.Android (Android.App): the application and activity classes with their lifecycle, and the alert
// and date dialogs, which become dialogs and requests the console phone's user answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Acr.UserDialogs;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    /// <summary>Marks the app's <see cref="Application"/> class, which the phone creates first.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : Context
    {
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        private readonly List<View> _views = new List<View>();

        public bool IsFinishing { get; private set; }

        /// <summary>The inflated layout's root.</summary>
        public View ContentView { get; private set; }

        /// <summary>Every view of the layout, in document order.</summary>
        public IReadOnlyList<View> Views => _views;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnDestroy() { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>Inflates Resources/layout/&lt;name of the Resource.Layout constant&gt;.xml.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            _views.Clear();
            ContentView = Phone.Resources.Inflate(this, layoutResID, _views);
        }

        public T FindViewById<T>(int id) where T : View => (T)_views.FirstOrDefault(v => v.Id == id);

        /// <summary>Becomes a request the phone's user answers (a file for the camera or the gallery, or cancel).</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.RequestResult(this, intent, requestCode);

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (!IsFinishing)
                Phone.Finished(this);
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformDestroy()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            OnDestroy();
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context) => Context = context;

        public Context Context { get; }

        /// <summary>
        /// The base Dialog shows and dismisses nothing in this stub, where an Android Dialog
        /// displays and removes its window; only AlertDialog here overrides these.
        /// </summary>
        public virtual void Show() { }

        public virtual void Dismiss() { }
    }

    /// <summary>Shown as an Acr.UserDialogs alert, so the phone's <c>ok</c> answers it.</summary>
    public class AlertDialog : Dialog
    {
        private readonly Builder _builder;
        private IDisposable _shown;

        private AlertDialog(Builder builder) : base(builder.Context) => _builder = builder;

        /// <summary>
        /// With no positive button set, this stub still shows an OK button, unlike Android, where
        /// such an alert has no button.
        /// </summary>
        public override void Show() => _shown = UserDialogs.Instance.Alert(new AlertConfig
        {
            Title = _builder.Title,
            Message = _builder.Message,
            OkText = _builder.PositiveText ?? "OK",
            OnAction = () => _builder.Positive?.Invoke(this, new DialogClickEventArgs(-1))
        });

        public override void Dismiss() => _shown?.Dispose();

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context) => Context = context;

            internal Context Context { get; }
            internal string Title { get; private set; }
            internal string Message { get; private set; }
            /// <summary>
            /// Cancelable is stored but never read in this stub. So the alert cannot be dismissed
            /// with Back, as a cancelable Android dialog can.
            /// </summary>
            internal bool Cancelable { get; private set; } = true;
            internal string PositiveText { get; private set; }
            internal EventHandler<DialogClickEventArgs> Positive { get; private set; }

            public Builder SetTitle(string title) { Title = title; return this; }
            public Builder SetMessage(string message) { Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { Cancelable = cancelable; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                (PositiveText, Positive) = (text, handler);
                return this;
            }

            public AlertDialog Create() => new AlertDialog(this);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>Shown as a request the phone's <c>date yyyy-MM-dd</c> answers.</summary>
    public class DatePickerDialog : Dialog
    {
        private readonly IOnDateSetListener _listener;
        private readonly DateTime _date;

        /// <param name="month">0-based, as on Android.</param>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            _listener = listener;
            _date = new DateTime(year, month + 1, dayOfMonth);
        }

        public override void Show() => Phone.Request("date", $"[date picker] {_date:yyyy-MM-dd} - answer: date yyyy-MM-dd | cancel", answer =>
        {
            if (answer == null)
                return;
            var d = DateTime.ParseExact(answer, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            var picker = new DatePicker(Context) { Year = d.Year, Month = d.Month - 1, DayOfMonth = d.Day };
            _listener?.OnDateSet(picker, d.Year, d.Month - 1, d.Day);
        });

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}
