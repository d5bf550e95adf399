/*
 * Describes navigation between MvvmCross view models. Six events are raised before and after
 * navigating, closing and presentation changes. Navigate overloads name their target by generic
 * type argument, route path, System.Type or an existing instance, and they can pass a parameter
 * and await a typed result. CanNavigate, ChangePresentation and Close complete the contract.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace SolveRio.Helper.HelperInterface
{
    public interface IMvxNavigationService
    {

        /// <summary>
        /// The Before and After event pairs bracket presentation changes, closing and navigation;
        /// their handler delegate types come from MvvmCross.Navigation.
        /// </summary>
        event AfterChangePresentationEventHandler AfterChangePresentation;
        event AfterCloseEventHandler AfterClose;
        event BeforeCloseEventHandler BeforeClose;
        event AfterNavigateEventHandler AfterNavigate;
        event BeforeNavigateEventHandler BeforeNavigate;
        event BeforeChangePresentationEventHandler BeforeChangePresentation;

        /// <summary>
        /// Each generic-typed overload names the view model by type argument, and its where
        /// constraint makes the compiler check that TParameter and TResult match the types that
        /// view model declares. Every Navigate overload defaults presentationBundle to null and
        /// cancellationToken to CancellationToken.None, so callers can omit both.
        /// </summary>
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
                                                                            where TViewModel : IMvxViewModel<TParameter, TResult>;

        Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
                                                        where TViewModel : IMvxViewModelResult<TResult>;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
                                                        where TViewModel : IMvxViewModel<TParameter>;

        /// <summary>
        /// Path-based overloads locate the target by a route string, so nothing at compile time
        /// ties param or TResult to the view model that is reached.
        /// </summary>
        Task<TResult> Navigate<TParameter, TResult>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<TResult> Navigate<TResult>(string path, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Navigate<TParameter>(string path, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Navigate(string path, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Type-based overloads take the view model's System.Type at run time; like the path forms,
        /// they have no constraint relating TParameter or TResult to that type.
        /// </summary>
        Task<TResult> Navigate<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<TResult> Navigate<TResult>(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Instance overloads navigate to a view model that already exists; its interface type
        /// fixes TParameter and TResult.
        /// </summary>
        Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<TResult> Navigate<TResult>(IMvxViewModelResult<TResult> viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Navigate<TParameter>(IMvxViewModel<TParameter> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// This form passes no parameter and expects no result, so it only requires IMvxViewModel.
        /// </summary>
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken))
                                                        where TViewModel : IMvxViewModel;

        Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// CanNavigate accepts the same target forms as Navigate (Type, generic argument or path)
        /// but not instances.
        /// </summary>
        Task<bool> CanNavigate(Type viewModelType);

        Task<bool> CanNavigate<TViewModel>()
                                            where TViewModel : IMvxViewModel;

        Task<bool> CanNavigate(string path);

        /// <summary>
        /// Passes an MvxPresentationHint instead of naming a view model.
        /// </summary>
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Close&lt;TResult&gt; hands back a value of the result type the view model declares; the
        /// plain Close carries no result.
        /// </summary>
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default(CancellationToken));

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default(CancellationToken));
    }
}
