// Stand-in for MvvmCross (navigation and view presenter): IMvxNavigationService, MvxNavigationService, the navigation
// event delegates, IMvxViewPresenter and a back-stack MvxViewPresenter that runs the view-model lifecycle.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public class MvxNavigateEventArgs : EventArgs
    {
        public IMvxViewModel ViewModel { get; set; }
    }

    public class MvxChangePresentationEventArgs : EventArgs
    {
        public MvxPresentationHint Hint { get; set; }
    }

    public delegate void BeforeNavigateEventHandler(object sender, MvxNavigateEventArgs e);
    public delegate void AfterNavigateEventHandler(object sender, MvxNavigateEventArgs e);
    public delegate void BeforeCloseEventHandler(object sender, MvxNavigateEventArgs e);
    public delegate void AfterCloseEventHandler(object sender, MvxNavigateEventArgs e);
    public delegate void BeforeChangePresentationEventHandler(object sender, MvxChangePresentationEventArgs e);
    public delegate void AfterChangePresentationEventHandler(object sender, MvxChangePresentationEventArgs e);

    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Builds the view model through the container (Prepare, then Initialize) and hands it to the presenter:
    /// the registered <see cref="IMvxViewPresenter"/>, else one shared <see cref="MvxViewPresenter"/>.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private static readonly MvxViewPresenter _sharedPresenter = new MvxViewPresenter();

        protected virtual IMvxViewPresenter Presenter =>
            Mvx.IoCProvider.CanResolve<IMvxViewPresenter>() ? Mvx.IoCProvider.Resolve<IMvxViewPresenter>() : _sharedPresenter;

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public async Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            viewModel.Prepare();
            await viewModel.Initialize();
            cancellationToken.ThrowIfCancellationRequested();
            return await Presenter.Show(viewModel);
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default) => Presenter.Close(viewModel);
    }
}

namespace MvvmCross.Views
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(IMvxViewModel viewModel);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    /// <summary>
    /// A back stack of view models. Show: the old top gets ViewDisappearing/ViewDisappeared, then <see cref="OnShow"/>,
    /// then the new one gets ViewCreated/ViewAppearing/ViewAppeared. Close: removed from the stack, it gets
    /// ViewDisappearing/ViewDisappeared, then <see cref="OnClose"/>, then ViewDestroy; if it was the top, the new top
    /// gets ViewAppearing/ViewAppeared.
    /// </summary>
    public class MvxViewPresenter : IMvxViewPresenter
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();
        private readonly object _lock = new object();

        /// <summary>Raised after a view model has been shown and has appeared.</summary>
        public event Action<IMvxViewModel> Shown;

        /// <summary>Bottom first; the last one is on top.</summary>
        public IReadOnlyList<IMvxViewModel> Stack
        {
            get { lock (_lock) return _stack.ToArray(); }
        }

        public IMvxViewModel Current
        {
            get { lock (_lock) return _stack.Count == 0 ? null : _stack[^1]; }
        }

        public virtual Task<bool> Show(IMvxViewModel viewModel)
        {
            IMvxViewModel previous;
            lock (_lock)
            {
                previous = _stack.Count == 0 ? null : _stack[^1];
                _stack.Add(viewModel);
            }
            if (previous != null)
            {
                previous.ViewDisappearing();
                previous.ViewDisappeared();
            }
            OnShow(viewModel);
            viewModel.ViewCreated();
            viewModel.ViewAppearing();
            viewModel.ViewAppeared();
            Shown?.Invoke(viewModel);
            return Task.FromResult(true);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            IMvxViewModel newTop = null;
            lock (_lock)
            {
                var index = _stack.LastIndexOf(viewModel);
                if (index < 0)
                    return Task.FromResult(false);
                var wasTop = index == _stack.Count - 1;
                _stack.RemoveAt(index);
                if (wasTop && _stack.Count > 0)
                    newTop = _stack[^1];
            }
            viewModel.ViewDisappearing();
            viewModel.ViewDisappeared();
            OnClose(viewModel);
            viewModel.ViewDestroy(true);
            if (newTop != null)
            {
                newTop.ViewAppearing();
                newTop.ViewAppeared();
            }
            return Task.FromResult(true);
        }

        /// <summary>Called once the view model is on the stack, before its ViewCreated (e.g. to create its view).</summary>
        protected virtual void OnShow(IMvxViewModel viewModel) { }

        /// <summary>Called after the closed view model's ViewDisappeared, before its ViewDestroy (e.g. to finish its view).</summary>
        protected virtual void OnClose(IMvxViewModel viewModel) { }
    }
}
