// Stand-in for the phone itself (Android running the app): starts the app as Android does, then takes typed lines as
// the user's hands on a single-threaded main looper, finishing each line before the next; reads the app's resources.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using Acr.UserDialogs;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace Android.App
{
    /// <summary>A camera, gallery or date request waiting for the user's answer.</summary>
    public sealed class PendingRequest
    {
        internal PendingRequest(string kind, string text, Action<string> answer) => (Kind, Text, Answer) = (kind, text, answer);

        /// <summary>"file" or "date".</summary>
        public string Kind { get; }
        public string Text { get; }
        /// <summary>Null cancels.</summary>
        internal Action<string> Answer { get; }

        public override string ToString() => Text;
    }

    /// <summary>
    /// The phone. <see cref="Start"/> creates the app's [Application] (whose setup fills the container) and starts
    /// IMvxAppStart; <see cref="Execute"/> runs one typed line on the main thread and returns, with what it printed,
    /// once the main queue is empty, no HTTP request is in flight and no async-void work is outstanding (these are
    /// left after a second of quiet, or at once while a dialog or request waits for the user).
    /// </summary>
    public static class Phone
    {
        public const string Help = @"commands:
  screen                  the view model (type, public properties), the activity's views, what waits for an answer
  set <Prop> <value>      set a view-model property (null for null; a file path for bytes; a list item by its text)
  run <Command> [arg]     execute a view-model command (arg: a value, or the text of an item in the screen's lists)
  tap <viewId>            tap a view of the activity (touch listener, then click)
  type <viewId> <text>    type into an edit text, or pick a spinner item by its text
  ok | cancel             answer the oldest dialog (cancel also answers a camera/gallery/date request)
  date <yyyy-MM-dd>       answer the date picker
  file <path>             answer the camera or gallery request with a file
  open <ViewModel>        navigate to a view model by type name
  back                    the back button
  quit                    leave";

        private static readonly object _lock = new object();
        private static readonly List<PendingRequest> _requests = new List<PendingRequest>();
        private static readonly List<string> _log = new List<string>();
        private static readonly List<Exception> _errors = new List<Exception>();
        private static Looper _main;
        private static TeeWriter _out;

        public static Assembly App { get; private set; }

        /// <summary>$SOLVERIO_DATA_DIR, else LocalApplicationData/SolveRio.</summary>
        public static string DataDirectory => System.Environment.GetEnvironmentVariable("SOLVERIO_DATA_DIR") is { Length: > 0 } dir ? dir
            : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "SolveRio");

        /// <summary>Apps other than this one on the phone (Gmail comes with it).</summary>
        public static ISet<string> InstalledPackages { get; } = new HashSet<string> { "com.google.android.gm" };

        public static MvxAndroidViewPresenter Presenter =>
            Mvx.IoCProvider.CanResolve<IMvxViewPresenter>() ? Mvx.IoCProvider.Resolve<IMvxViewPresenter>() as MvxAndroidViewPresenter : null;

        public static IMvxViewModel CurrentViewModel => Presenter?.Current;

        public static Activity CurrentActivity => Presenter?.ActivityOf(CurrentViewModel);

        public static IReadOnlyList<PendingRequest> Requests { get { lock (_lock) return _requests.ToArray(); } }

        /// <summary>Every line the phone reported (screens, toasts, intents, hooks, web loads, errors).</summary>
        public static IReadOnlyList<string> Log { get { lock (_lock) return _log.ToArray(); } }

        /// <summary>Exceptions that reached the main loop or were thrown (even if caught) inside an activity's OnCreate.</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (_lock) return _errors.ToArray(); } }

        internal static AppResources Resources { get; private set; }

        /// <summary>Starts the app in <paramref name="app"/> with a fresh container; throws what the start threw.</summary>
        public static void Start(Assembly app)
        {
            lock (_lock)
            {
                if (_main == null)
                {
                    Console.SetOut(_out = new TeeWriter(Console.Out));
                    DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
                    _main = new Looper();
                }
                _requests.Clear();
                _errors.Clear();
            }
            foreach (var dialog in UserDialogs.Pending)
                dialog.Dispose();
            (App, Resources) = (app, new AppResources(app));
            if (Presenter is { } before)
            {
                // A restart in the same process: the screens of the run before go away first (their polling ends).
                _main.Post(async _ =>
                {
                    foreach (var shown in before.Stack.ToArray())
                        await before.Close(shown);
                }, null);
                WaitIdle();
            }
            Mvx.IoCProvider = new MvxIoCContainer();
            ExceptionDispatchInfo failure = null;
            _main.Post(async _ =>
            {
                try
                {
                    var type = app.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute)) && typeof(Application).IsAssignableFrom(t))
                        ?? throw new InvalidOperationException($"{app.GetName().Name} has no [Application] class.");
                    Report("[phone] starting " + type.Name);
                    ((Application)Activator.CreateInstance(type)).OnCreate();
                    // The launcher's IMvxAppStart.Start, awaited: a blocking Start on this thread could never see its continuations.
                    await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
                }
                catch (Exception ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex);
                }
            }, null);
            WaitIdle();
            failure?.Throw();
        }

        /// <summary>Runs one line (see <see cref="Help"/>) and returns what was printed meanwhile.</summary>
        public static string Execute(string line)
        {
            if (_main == null)
                throw new InvalidOperationException("The phone has not been started.");
            if (Thread.CurrentThread == _main.Thread)
                throw new InvalidOperationException("Execute waits for the main thread; call it from another thread.");
            var mark = _out.Length;
            var operations = _main.Operations;
            _main.Post(_ =>
            {
                try { Dispatch(line.Trim()); }
                catch (UsageException ex) { Report("[phone] " + ex.Message); }
                catch (Exception ex) { ReportError(ex is TargetInvocationException { InnerException: { } inner } ? inner : ex); }
            }, null);
            WaitIdle(operations);
            return _out.Since(mark);
        }

        /// <summary>The console phone: starts the app, then reads lines (a terminal or a script on stdin) until quit.</summary>
        public static int Run(Assembly app)
        {
            try
            {
                Start(app);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
            Console.WriteLine("[phone] type help for the commands");
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line != null && Console.IsInputRedirected)
                    Console.WriteLine(line);
                if (line == null || line.Trim() is "quit" or "exit")
                    break;
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith('#'))
                    Execute(line);
            }
            Console.WriteLine();
            return 0;
        }

        /// <summary>Prints the line and keeps it in <see cref="Log"/>.</summary>
        public static void Report(string line)
        {
            lock (_lock)
            {
                _log.Add(line);
                Console.WriteLine(line);
            }
        }

        internal static void ReportError(Exception ex)
        {
            lock (_lock)
                _errors.Add(ex);
            Report($"[error] {ex.GetType().Name}: {ex.Message}");
            Console.Error.WriteLine(ex);
        }

        internal static void Request(string kind, string text, Action<string> answer)
        {
            lock (_lock)
                _requests.Add(new PendingRequest(kind, text, answer));
            Report(text);
        }

        /// <summary>Runs <paramref name="action"/> now on the main thread, else posts it there.</summary>
        internal static void OnMain(Action action)
        {
            if (_main == null || Thread.CurrentThread == _main.Thread)
                action();
            else
                _main.Post(_ => action(), null);
        }

        /// <summary>Runs OnCreate, reporting each exception thrown inside it even where the activity catches it.</summary>
        internal static void Create(Activity activity)
        {
            var thrown = new List<Exception>();
            void Watch(object s, FirstChanceExceptionEventArgs e)
            {
                if (Thread.CurrentThread == _main?.Thread)
                    thrown.Add(e.Exception);
            }
            AppDomain.CurrentDomain.FirstChanceException += Watch;
            try
            {
                activity.PerformCreate();
            }
            finally
            {
                AppDomain.CurrentDomain.FirstChanceException -= Watch;
                // Each distinct exception seen while OnCreate ran on the main thread is recorded
                // and reported, including ones the activity catches itself; Android reports
                // nothing for an exception that is caught.
                foreach (var ex in thrown.Distinct())
                {
                    lock (_lock)
                        _errors.Add(ex);
                    Report($"[error] in {activity.GetType().Name}.OnCreate: {ex.GetType().Name}: {ex.Message}");
                }
            }
        }

        /// <summary>A finishing activity closes its view model (which destroys it), or is destroyed.</summary>
        internal static void Finished(Activity activity)
        {
            var viewModel = (activity as MvvmCross.Platforms.Android.Views.MvxActivity)?.ViewModel;
            if (viewModel != null && Presenter?.Stack.Contains(viewModel) == true)
                Presenter.Close(viewModel);
            else
                activity.PerformDestroy();
            if (Presenter?.Current == null)
                Report("[phone] the app has no screen left");
        }

        internal static void RequestResult(Activity activity, Intent intent, int requestCode)
        {
            var target = intent.Action == Intent.ActionChooser ? intent.Extras?.Value(Intent.ExtraIntent) as Intent ?? intent : intent;
            var what = target.Action switch { MediaStore.ActionImageCapture => "camera", Intent.ActionGetContent => "gallery", _ => null };
            if (what == null)
            {
                // Android's StartActivityForResult throws ActivityNotFoundException when no app
                // handles the intent. Here the intent is only reported, and the activity never
                // gets a result.
                Report($"[intent] {intent} for result {requestCode}: no app on this phone answers it");
                return;
            }
            Request("file", $"[{what}] request {requestCode} - answer: file <path> | cancel", path =>
            {
                if (path == null)
                {
                    activity.DeliverResult(requestCode, Result.Canceled, null);
                    return;
                }
                // A gallery answer is a content URI with a fixed authority whose path is the host
                // file's absolute path. A camera answer without an output URI carries the whole
                // decoded file as data, whereas Android camera apps put only a small thumbnail
                // there.
                Intent data = null;
                if (what == "gallery")
                    data = new Intent { Data = Android.Net.Uri.Content("com.android.providers.media.documents", path) };
                else if (target.Extras?.Value(MediaStore.ExtraOutput) is Android.Net.Uri output)
                    File.Copy(path, output.Path, true);
                else
                    data = new Intent().Put("data", Android.Graphics.BitmapFactory.DecodeFile(path));
                activity.DeliverResult(requestCode, Result.Ok, data);
            });
        }

        /// <summary>Gives every null public Action / Action&lt;T&gt; of the view model a handler that prints its call.</summary>
        internal static void HookActions(object viewModel)
        {
            foreach (var f in viewModel.GetType().GetFields().Where(f => IsAction(f.FieldType) && f.GetValue(viewModel) == null))
                f.SetValue(viewModel, Printer(f.Name, f.FieldType));
            foreach (var p in viewModel.GetType().GetProperties().Where(p => IsAction(p.PropertyType) && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetValue(viewModel) == null))
                p.SetValue(viewModel, Printer(p.Name, p.PropertyType));
        }

        private static bool IsAction(Type t) => t == typeof(Action) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Action<>);

        private static Delegate Printer(string name, Type type) => type == typeof(Action) ? new Action(() => Report($"[hook] {name}()"))
            : (Delegate)typeof(Phone).GetMethod(nameof(Hook), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type.GetGenericArguments()).Invoke(null, new object[] { name });

        private static Action<T> Hook<T>(string name) => value => Report($"[hook] {name}({value})");

        #region Reflection helpers

        internal static PropertyInfo FindProperty(Type type, string name) =>
            type.GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);

        /// <summary>The value at a dotted property path; null once a step is null.</summary>
        internal static object GetPath(object source, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (source == null)
                    return null;
                source = (FindProperty(source.GetType(), name) ?? throw new InvalidOperationException($"{source.GetType().Name} has no property {name}")).GetValue(source);
            }
            return source;
        }

        internal static void SetPath(object source, string name, object value)
        {
            var property = FindProperty(source.GetType(), name);
            if (property?.GetSetMethod() == null)
                throw new InvalidOperationException($"{source.GetType().Name} has no settable property {name}");
            property.SetValue(source, value is string text ? Typed(source, text, property.PropertyType) : ConvertTo(value, property.PropertyType));
        }

        /// <summary>
        /// A typed word as the hands give it: a file's bytes for a byte[] (the picture a picker would hand over), an item
        /// of one of the screen's lists whose text matches for any other class (a tap on that row), else a conversion.
        /// </summary>
        private static object Typed(object screen, string text, Type type)
        {
            if (type == typeof(byte[]))
                return File.ReadAllBytes(Path.GetFullPath(text.Trim('"')));
            if (type == typeof(string) || !type.IsClass)
                return ConvertTo(text, type);
            return screen.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && typeof(System.Collections.IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string))
                .SelectMany(p => (p.GetValue(screen) as System.Collections.IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                .FirstOrDefault(item => type.IsInstanceOfType(item) && item.GetType().GetProperties().Any(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0
                    && string.Equals(p.GetValue(item) as string, text, StringComparison.OrdinalIgnoreCase)))
                ?? throw new UsageException($"No {type.Name} reading \"{text}\" on this screen");
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            var t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsEnum ? Enum.Parse(t, value.ToString(), true) : Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        #region Commands

        private static void Dispatch(string line)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (parts.Length == 0)
                return;
            var arg = parts.Length > 1 ? parts[1] : null;
            var words = arg?.Split(' ', 2, StringSplitOptions.TrimEntries);
            string name = words?[0], rest = words?.Length > 1 ? words[1] : null;
            switch (parts[0].ToLowerInvariant())
            {
                case "help":
                    Console.WriteLine(Help);
                    break;
                case "screen":
                    Screen();
                    break;
                case "set":
                    SetPath(ViewModel(), Required(name, "set <Prop> <value>"), rest == "null" ? null : rest ?? string.Empty);
                    Report($"[set] {name} = {Show(GetPath(ViewModel(), name))}");
                    break;
                case "run":
                    var command = GetPath(ViewModel(), Required(name, "run <Command> [arg]")) as ICommand ?? throw new UsageException(name + " is not a command");
                    var argument = rest != null && command.GetType().IsGenericType ? Typed(ViewModel(), rest, command.GetType().GetGenericArguments()[0]) : rest;
                    if (command.CanExecute(argument))
                        command.Execute(argument);
                    else
                        Report($"[phone] {name} cannot run now");
                    break;
                case "tap":
                    FindView(Required(arg, "tap <viewId>")).PerformTap();
                    break;
                case "type":
                    var view = FindView(Required(name, "type <viewId> <text>"));
                    if (view is EditText edit && edit.Focusable)
                        edit.Text = rest;
                    else if (!(view is MvxSpinner spinner && spinner.Select(rest ?? string.Empty)))
                        Report($"[phone] #{name} does not take \"{rest}\"");
                    break;
                case "ok":
                case "cancel":
                    var ok = parts[0].Equals("ok", StringComparison.OrdinalIgnoreCase);
                    if (UserDialogs.Pending.FirstOrDefault() is { } dialog)
                        dialog.Answer(ok);
                    else if (!ok && Requests.FirstOrDefault() is { } request)
                        Answer(request, null);
                    else
                        Report("[phone] nothing to answer");
                    break;
                case "date":
                    if (!DateTime.TryParseExact(Required(arg, "date yyyy-MM-dd"), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date))
                        throw new UsageException("usage: date yyyy-MM-dd");
                    Answer("date", date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "file":
                    var path = Path.GetFullPath(Required(arg, "file <path>").Trim('"'));
                    if (!File.Exists(path))
                        throw new UsageException("No such file: " + path);
                    Answer("file", path);
                    break;
                case "open":
                    var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes())
                        .FirstOrDefault(t => (t.Name == arg || t.FullName == arg) && typeof(IMvxViewModel).IsAssignableFrom(t) && !t.IsAbstract)
                        ?? throw new UsageException("No view model named " + arg);
                    Watch(Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(type));
                    break;
                case "back":
                    if (CurrentActivity is { } activity)
                        activity.OnBackPressed();
                    else if (CurrentViewModel is { } shown)
                        Watch(Presenter.Close(shown));
                    break;
                default:
                    Report($"[phone] unknown command \"{parts[0]}\" (help lists them)");
                    break;
            }
        }

        /// <summary>A line the phone cannot carry out (reported, not an app error).</summary>
        private sealed class UsageException : Exception
        {
            public UsageException(string message) : base(message) { }
        }

        private static string Required(string value, string usage) => string.IsNullOrEmpty(value) ? throw new UsageException("usage: " + usage) : value;

        private static object ViewModel() => CurrentViewModel ?? throw new UsageException("No view model is shown.");

        private static View FindView(string idName)
        {
            var activity = CurrentActivity ?? throw new UsageException($"{CurrentViewModel?.GetType().Name} is shown without a view.");
            return activity.Views.FirstOrDefault(v => v.IdName == idName.TrimStart('#')) ?? throw new UsageException($"No view #{idName} on {activity.GetType().Name}.");
        }

        private static void Answer(string kind, string value)
        {
            var request = Requests.FirstOrDefault(r => r.Kind == kind) ?? throw new UsageException($"No {kind} request is waiting.");
            Answer(request, value);
        }

        private static void Answer(PendingRequest request, string value)
        {
            lock (_lock)
                _requests.Remove(request);
            request.Answer(value);
        }

        private static async void Watch(Task task)
        {
            try { await task; }
            catch (Exception ex) { ReportError(ex); }
        }

        private static void Screen()
        {
            var viewModel = CurrentViewModel;
            if (viewModel == null)
            {
                Console.WriteLine("[screen] nothing is shown");
                return;
            }
            var activity = CurrentActivity;
            var text = new StringBuilder($"[screen] {viewModel.GetType().FullName}{(activity == null ? " (no view)" : " in " + activity.GetType().Name)}\n");
            foreach (var p in viewModel.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => p.Name))
            {
                string value;
                try { value = Show(p.GetValue(viewModel)); }
                catch (Exception ex) { value = "(" + (ex.InnerException ?? ex).GetType().Name + ")"; }
                text.Append($"  {p.Name} = {value}\n");
            }
            foreach (var v in activity?.Views.Where(v => v.IdName != null || v.BindingText != null) ?? Enumerable.Empty<View>())
                text.Append($"  #{v.IdName ?? "-"} {v.GetType().Name} {v.Describe()}{(v.BindingText == null ? "" : "  {" + v.BindingText + "}")}\n");
            foreach (var waiting in UserDialogs.Pending.Select(d => d.ToString()).Concat(Requests.Select(r => r.Text)))
                text.Append("  waiting: " + waiting + "\n");
            Console.Write(text);
        }

        private static string Show(object value) => value switch
        {
            null => "null",
            string s => "\"" + s.Replace("\n", "\\n") + "\"",
            ICommand => "(command)",
            Delegate => "(handler)",
            System.Collections.IEnumerable e => $"[{e.Cast<object>().Count()} items]",
            IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => value.ToString()
        };

        #endregion

        #region The main thread and idle detection

        /// <summary>
        /// Async-void work that was already outstanding before the line (say a screen's polling loop) does not hold it.
        /// </summary>
        private static void WaitIdle(int operationsBefore = 0)
        {
            var quiet = Stopwatch.StartNew();
            long posts = -1;
            while (true)
            {
                if (_main.Pending > 0 || HttpWatch.InFlight > 0 || _main.Posts != posts)
                {
                    posts = _main.Posts;
                    quiet.Restart();
                }
                else
                {
                    var waitingForUser = UserDialogs.Pending.Count > 0 || Requests.Count > 0;
                    if (quiet.ElapsedMilliseconds >= (_main.Operations > operationsBefore && !waitingForUser ? 1000 : 100))
                        return;
                }
                Thread.Sleep(5);
            }
        }

        /// <summary>The phone's main thread: runs posted work one item at a time and counts async-void operations.</summary>
        private sealed class Looper : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
            private int _pending, _operations;
            private long _posts;

            public Looper()
            {
                Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                Thread.Start();
            }

            public Thread Thread { get; }
            /// <summary>Posted and not yet finished.</summary>
            public int Pending => Volatile.Read(ref _pending);
            public int Operations => Volatile.Read(ref _operations);
            public long Posts => Interlocked.Read(ref _posts);

            private void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    // An exception escaping posted work is recorded and reported, and the loop
                    // goes on with the next item, whereas on Android an uncaught exception on the
                    // main thread ends the app's process.
                    try { callback(state); }
                    catch (Exception ex) { ReportError(ex); }
                    finally { Interlocked.Decrement(ref _pending); }
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                Interlocked.Increment(ref _pending);
                Interlocked.Increment(ref _posts);
                _queue.Add((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Thread)
                {
                    d(state);
                    return;
                }
                ExceptionDispatchInfo error = null;
                using var done = new ManualResetEventSlim();
                Post(s =>
                {
                    try { d(s); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    finally { done.Set(); }
                }, state);
                done.Wait();
                error?.Throw();
            }

            public override void OperationStarted() => Interlocked.Increment(ref _operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Counts HTTP requests in flight from HttpClient's diagnostic events.</summary>
        private sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private static int _inFlight;

            public static int InFlight => Volatile.Read(ref _inFlight);

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref _inFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref _inFlight);
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }

        /// <summary>Console output, also kept so <see cref="Execute"/> can return a line's output.</summary>
        private sealed class TeeWriter : TextWriter
        {
            private readonly TextWriter _inner;
            private readonly StringBuilder _text = new StringBuilder();

            public TeeWriter(TextWriter inner) => _inner = inner;

            public override Encoding Encoding => _inner.Encoding;

            public int Length { get { lock (_text) return _text.Length; } }

            public string Since(int mark) { lock (_text) return _text.ToString(mark, _text.Length - mark); }

            public override void Write(char value)
            {
                lock (_text)
                {
                    _inner.Write(value);
                    _text.Append(value);
                }
            }

            public override void Write(string value)
            {
                lock (_text)
                {
                    _inner.Write(value);
                    _text.Append(value);
                }
            }

            public override void Write(char[] buffer, int index, int count) => Write(new string(buffer, index, count));

            public override void Flush() => _inner.Flush();
        }

        #endregion
    }

    /// <summary>The app's resources: the Resource class's constants, Resources/ (layouts, values, drawables) and the manifest.</summary>
    internal sealed class AppResources
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<string, Type> ViewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToDictionary(t => t.Name);
        private readonly Type _resource;
        private readonly string _dir;
        private readonly Dictionary<string, string> _strings;

        public AppResources(Assembly app)
        {
            _resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                ?? throw new InvalidOperationException($"{app.GetName().Name} has no Resource class.");
            var baseDir = Path.GetDirectoryName(app.Location);
            _dir = Path.Combine(baseDir, "Resources");
            var strings = Path.Combine(_dir, "values", "strings.xml");
            // Only values/strings.xml is read, so strings in other values files or in qualified
            // folders such as values-fr, which Android would use, are not found.
            _strings = File.Exists(strings) ? XDocument.Load(strings).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value) : new Dictionary<string, string>();
            var manifest = Path.Combine(baseDir, "Properties", "AndroidManifest.xml");
            Authorities = File.Exists(manifest)
                ? XDocument.Load(manifest).Descendants("provider").SelectMany(p => ((string)p.Attribute(AndroidNs + "authorities") ?? "").Split(';')).ToHashSet()
                : new HashSet<string>();
        }

        /// <summary>The content-provider authorities the manifest declares.</summary>
        public ISet<string> Authorities { get; }

        /// <summary>The name of the Resource.<paramref name="kind"/> constant with this value.</summary>
        public string Name(string kind, int value) =>
            _resource.GetNestedType(kind)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == value)?.Name
            ?? throw new InvalidOperationException($"Resources$NotFoundException: Resource.{kind} has no 0x{value:X8}");

        public int Id(string name) =>
            _resource.GetNestedType("Id")?.GetField(name) is { IsLiteral: true } f ? (int)f.GetRawConstantValue()
                : throw new InvalidOperationException($"Resource.Id has no {name}");

        public string GetString(int resId) =>
            _strings.TryGetValue(Name("String", resId), out var value) ? value : throw new InvalidOperationException($"Resources$NotFoundException: strings.xml has no {Name("String", resId)}");

        public string DrawableName(int resId)
        {
            var name = Name("Drawable", resId);
            var dir = Path.Combine(_dir, "drawable");
            // Only Resources/drawable is searched, so a drawable that exists only in a qualified
            // folder such as drawable-hdpi, which Android would pick, is reported missing.
            return Directory.Exists(dir) && Directory.EnumerateFiles(dir, name + ".*").Any() ? name
                : throw new InvalidOperationException($"Resources$NotFoundException: no drawable {name}");
        }

        public View Inflate(Activity activity, int layoutResId, List<View> views)
        {
            var name = Name("Layout", layoutResId);
            var file = Path.Combine(_dir, "layout", name + ".xml");
            if (!File.Exists(file))
                throw new InvalidOperationException($"Resources$NotFoundException: no layout {name} ({file})");
            return Create(activity, XDocument.Load(file).Root, views);
        }

        private View Create(Activity activity, XElement element, List<View> views)
        {
            var tag = element.Name.LocalName[(element.Name.LocalName.LastIndexOf('.') + 1)..];
            // An unknown tag becomes a plain ViewGroup when it has children and a View otherwise,
            // whereas Android's LayoutInflater throws InflateException for a class it cannot find.
            var type = ViewTypes.TryGetValue(tag, out var known) ? known : element.HasElements ? typeof(ViewGroup) : typeof(View);
            var view = (View)Activator.CreateInstance(type, activity);
            // Of an element's attributes only android:id, android:text and MvxBind are read.
            // Sizes, visibility, hints and the rest, which Android's inflater applies, are ignored
            // here.
            if ((string)element.Attribute(AndroidNs + "id") is { } id)
            {
                view.IdName = id[(id.IndexOf('/') + 1)..];
                view.Id = Id(view.IdName);
            }
            if ((string)element.Attribute(AndroidNs + "text") is { } text && view is TextView textView)
                textView.Text = text.StartsWith("@string/") ? _strings[text["@string/".Length..]] : text;
            view.BindingText = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "MvxBind")?.Value;
            views.Add(view);
            foreach (var child in element.Elements())
                (view as ViewGroup)?.Children.Add(Create(activity, child, views));
            return view;
        }
    }
}
