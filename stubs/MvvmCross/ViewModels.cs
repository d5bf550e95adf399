// Stand-in for MvvmCross (view models and application start): MvxApplication, MvxAppStart, MvxViewModel with its
// view lifecycle and property-change notification, and the view-model interfaces.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
        Task Startup();
    }

    /// <summary>The app class: fills the container in <see cref="Initialize"/>.</summary>
    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        public virtual Task Startup() => Task.CompletedTask;

        /// <summary>Public non-abstract classes with a public constructor in the app's assembly.</summary>
        protected virtual IEnumerable<Type> CreatableTypes() =>
            GetType().Assembly.GetExportedTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Length > 0);
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    /// <summary>Runs the application's startup, then shows the first view model.</summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }

        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted { get; private set; }

        /// <summary>Blocks until <see cref="StartAsync"/> has finished.</summary>
        public void Start(object hint = null) => StartAsync(hint).GetAwaiter().GetResult();

        public async Task StartAsync(object hint = null)
        {
            IsStarted = true;
            await Application.Startup();
            await NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }

    /// <summary>Data handed along with a navigation.</summary>
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxPresentationHint { }

    public interface IMvxViewModel
    {
        void Prepare();
        Task Initialize();
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel { }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult> { }

    /// <summary>Base view model: raises <see cref="PropertyChanged"/> and receives the view's lifecycle calls.</summary>
    public abstract class MvxViewModel : INotifyPropertyChanged, IMvxViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises for the property named by <paramref name="property"/>, e.g. <c>() => Name</c>.</summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression u ? u.Operand : property.Body;
            if (body is not MemberExpression member)
                throw new ArgumentException("Expected a property expression such as () => Name.", nameof(property));
            RaisePropertyChanged(member.Member.Name);
        }

        public void RaisePropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>An empty name tells listeners that every property may have changed.</summary>
        public void RaiseAllPropertiesChanged() => RaisePropertyChanged(string.Empty);

        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
    }
}
