// Stand-in for MvvmCross for Android: MvxActivity<TViewModel> whose SetContentView inflates with the layout's
// local:MvxBind bindings, MvxSpinner, the Android setup (platform services, presenter, navigation, then the app) and
// the view presenter that shows XxxViewModel in the app's XxxActivity, or without a view where the app has none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    public abstract class MvxActivity : FragmentActivity
    {
        public IMvxViewModel ViewModel { get; set; }

        /// <summary>Inflates the layout, then joins each view's <c>local:MvxBind</c> to the view model.</summary>
        public override void SetContentView(int layoutResID)
        {
            base.SetContentView(layoutResID);
            foreach (var view in Views.Where(v => v.BindingText != null))
                MvxBinder.Bind(view, view.BindingText, ViewModel);
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// "Target Path; ...": Click runs the command at Path; any other Target is a property of the view set from Path
    /// (a dotted path of view-model properties) and again on each change of its first property; where the view has a
    /// TargetChanged event and Path is one property, the view's value is written back.
    /// </summary>
    internal static class MvxBinder
    {
        public static void Bind(View view, string text, object source)
        {
            foreach (var clause in text.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var parts = clause.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (parts.Length != 2)
                    throw new FormatException($"MvxBind \"{clause}\": expected \"Target Path\"");
                var (target, path) = (parts[0], parts[1]);
                if (target == "Click")
                {
                    view.Clickable = true;
                    view.Click += (s, e) =>
                    {
                        if (Phone.GetPath(source, path) is ICommand command && command.CanExecute(null))
                            command.Execute(null);
                    };
                    continue;
                }
                var property = Phone.FindProperty(view.GetType(), target)
                    ?? throw new InvalidOperationException($"MvxBind: {view.GetType().Name} has no property {target}");
                var pushing = false;
                void Push()
                {
                    pushing = true;
                    try { property.SetValue(view, Phone.ConvertTo(Phone.GetPath(source, path), property.PropertyType)); }
                    finally { pushing = false; }
                }
                Push();
                var first = path.Split('.')[0];
                if (source is INotifyPropertyChanged notifier)
                    notifier.PropertyChanged += (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first)
                            Phone.OnMain(Push);
                    };
                var changed = view.GetType().GetEvent(target + "Changed");
                if (changed != null && first == path)
                    changed.AddEventHandler(view, new EventHandler((s, e) =>
                    {
                        if (!pushing)
                            Phone.SetPath(source, path, property.GetValue(view));
                    }));
            }
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>A drop-down list: binds ItemsSource, SelectedItem and HandleItemSelected; the phone's <c>type</c> picks an item by its text.</summary>
    public class MvxSpinner : View
    {
        private object _selectedItem;

        public MvxSpinner(Context context) : base(context) => Focusable = Clickable = true;

        public IEnumerable ItemsSource { get; set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedItemChanged;

        /// <summary>Run with the item the user selects.</summary>
        public ICommand HandleItemSelected { get; set; }

        /// <summary>The user selects the first item whose ToString or one of whose text properties is <paramref name="text"/>.</summary>
        public bool Select(string text)
        {
            var item = (ItemsSource ?? Array.Empty<object>()).Cast<object>().FirstOrDefault(i => i != null && Texts(i).Contains(text, StringComparer.OrdinalIgnoreCase));
            if (item == null)
                return false;
            SelectedItem = item;
            if (HandleItemSelected?.CanExecute(item) == true)
                HandleItemSelected.Execute(item);
            return true;
        }

        public override string Describe() =>
            (SelectedItem == null ? "(none)" : "\"" + Texts(SelectedItem).FirstOrDefault(t => !string.IsNullOrEmpty(t)) + "\"")
            + $" of {ItemsSource?.Cast<object>().Count() ?? 0} items";

        private static IEnumerable<string> Texts(object item) =>
            new[] { item.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(object) ? null : item.ToString() }
                .Concat(item.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
                    .OrderBy(p => (p.Name switch { "DisplayData" => 0, "Value" => 1, "Name" => 2, _ => 3 })).Select(p => (string)p.GetValue(item)));
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    using MvvmCross.Platforms.Android.Views;

    /// <summary>Shows XxxViewModel in the app assembly's XxxActivity (created and OnCreate'd), else without a view.</summary>
    public class MvxAndroidViewPresenter : MvxViewPresenter
    {
        private readonly Assembly _app;
        private readonly Dictionary<IMvxViewModel, MvxActivity> _activities = new Dictionary<IMvxViewModel, MvxActivity>();

        public MvxAndroidViewPresenter(Assembly app) => _app = app;

        public MvxActivity ActivityOf(IMvxViewModel viewModel) =>
            viewModel != null && _activities.TryGetValue(viewModel, out var activity) ? activity : null;

        protected override void OnShow(IMvxViewModel viewModel)
        {
            var name = viewModel.GetType().Name;
            var activityName = (name.EndsWith("ViewModel") ? name[..^"ViewModel".Length] : name) + "Activity";
            var type = _app.GetTypes().FirstOrDefault(t => t.Name == activityName && !t.IsAbstract && typeof(MvxActivity).IsAssignableFrom(t));
            if (type == null)
                Phone.Report($"[screen] {name} (no view)");
            else
            {
                var activity = (MvxActivity)Activator.CreateInstance(type);
                activity.ViewModel = viewModel;
                _activities[viewModel] = activity;
                Phone.Report($"[screen] {name} in {type.Name}");
                Phone.Create(activity);
            }
            Phone.HookActions(viewModel);
        }

        protected override void OnClose(IMvxViewModel viewModel)
        {
            Phone.Report($"[screen] {viewModel.GetType().Name} closed");
            if (_activities.Remove(viewModel, out var activity))
                activity.PerformDestroy();
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Fills the container as the app starts: the app's platform services (<see cref="InitializeFirstChance"/>), the
    /// view presenter and the navigation service, then the app (as <see cref="IMvxApplication"/>) and its Initialize.
    /// </summary>
    public abstract class MvxAndroidSetup
    {
        public IMvxApplication App { get; private set; }

        public virtual void Initialize()
        {
            InitializeFirstChance();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
            Mvx.IoCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            App = CreateApp();
            Mvx.IoCProvider.RegisterSingleton<IMvxApplication>(App);
            App.Initialize();
            InitializeLastChance();
        }

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializeLastChance() { }

        protected virtual IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(GetType().Assembly);

        protected abstract IMvxApplication CreateApp();
    }

    public class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();
    }
}
