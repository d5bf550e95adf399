/*
 * Hosts the card payment page. It reads the redirect URL and payment code that the option screen
 * stored, records an analytics event, and hands the URL to the view through ReloadData. On iOS
 * this loading happens each time the view appears; on other platforms it happens once in the
 * constructor. The view reports the outcome through the success and failure commands. Failure
 * leads to the failed screen with the URL. Success first checks and possibly records a first
 * top-up event, then always opens the funding-done screen.
 */
using MvvmCross;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using SolveRio.Helper.HelperInterface;
using SolveRio.Services.Analytics;
using SolveRio.Utility;

namespace SolveRio.ViewModels.MangeAmount
{
    public class PaymentGatewayViewModel : BaseViewModel
    {
        #region Actions

        /// <summary>
        /// Assigned from outside. On the non-iOS path Init runs in the constructor, before any
        /// assignment is possible, so the invoke there finds null and PaymentUrl alone carries the
        /// address.
        /// </summary>
        public Action<string> ReloadData;

        #endregion

        #region Members

        private string _paymentUrl;
        private string _code;

        #endregion

        #region Properties

        public string PaymentUrl
        {
            get { return _paymentUrl; }
            set
            {
                _paymentUrl = value;
                RaisePropertyChanged(() => PaymentUrl);
            }
        }
        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                RaisePropertyChanged(() => Code);
            }
        }

        #endregion

        #region Commands

        private ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        private ICommand _paymentSuccessCommand;
        public ICommand PaymentSuccessCommand
        {
            get
            {
                _paymentSuccessCommand = _paymentSuccessCommand ?? new MvxCommand(ProcessPaymentSuccessCommand);
                return _paymentSuccessCommand;
            }
        }

        private ICommand _paymentFailureCommand;
        public ICommand PaymentFailureCommand
        {
            get
            {
                _paymentFailureCommand = _paymentFailureCommand ?? new MvxCommand(ProcessPaymentFailureCommand);
                return _paymentFailureCommand;
            }
        }

        #endregion

        #region Constructor

        public PaymentGatewayViewModel()
        {
            try
            {
                if (!IsiOS)
                {
                    Init();
                }
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentGatewayViewModel), ex);
            }
        }

        #endregion

        #region Overridden Method

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (IsiOS)
            {
                // ViewAppeared can fire more than once, so on iOS the parameters are re-read and
                // the analytics event is tracked again on each appearance.
                Init();
            }
        }

        #endregion

        #region Private Method

        private void Init()
        {
            try
            {
                var navParams = Mvx.IoCProvider.Resolve<INavigationParameter>();
                if (navParams != null && navParams.Parameters != null && navParams.Parameters.Count > 0)
                {
                    foreach (var tuple in navParams.Parameters)
                    {
                        // A missing key leaves PaymentUrl or Code null. A null stored value makes
                        // ToString throw, which the catch logs, and the tracking and ReloadData
                        // calls are then skipped.
                        if (tuple.Item1.Equals(AppConstants.NavigationParamKeys.PaymentURL))
                        {
                            PaymentUrl = tuple.Item2.ToString();
                        }
                        if(tuple.Item1.Equals(AppConstants.NavigationParamKeys.PaymentCode))
                        {
                            Code = tuple.Item2.ToString();
                        }
                    }
                }
                Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.OpenEPGWebviewEvent);
                // Invoked even when no URL was found, in which case the handler receives null.
                ReloadData?.Invoke(PaymentUrl);
            }
            catch (Exception ex)
            {
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentGatewayViewModel), ex);
            }
        }

        private void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }

        private void ProcessPaymentFailureCommand()
        {
            Mvx.IoCProvider.Resolve<IMixPanelAnalytics>().TrackEvent(MixPanelEvent.ErrorEvent);
            // Replaces the whole parameter list, so the failed screen can read only the URL.
            Mvx.IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>
            {
                new Tuple<string, object>(AppConstants.NavigationParamKeys.PaymentURL, PaymentUrl)
            };
            // The returned navigation task is not awaited, so the method returns before navigation
            // completes.
            NavigationService.Navigate<TransactionFailedViewModel>();
        }

        private void ProcessPaymentSuccessCommand()
        {
            // GetAwaiter alone does not wait, so the check runs unawaited. Its exceptions are
            // caught inside CheckFirstTopUpEvent.
            CheckFirstTopUpEvent().GetAwaiter();
        }

        private async Task CheckFirstTopUpEvent()
        {
            try
            {
                var eventResult = await EventService.ProcessToGetEventList();
                // The first top-up event is set only when the server returns data with FirstTopUp
                // false; a null result or a true flag skips it and goes straight to navigation.
                if (eventResult != null && eventResult.Data != null && !eventResult.Data.FirstTopUp)
                {
                    // Code is the payment code read in Init; it stays null if that key was
                    // missing.
                    var setEvent = await EventService.ProcessToSetEvent(FirebasePanelEvent.FirstTopUp, Code);
                    if (setEvent != null && setEvent.Success)
                    {
                        // Local Firebase logging happens only when the server reports that the
                        // event was stored.
                        Mvx.IoCProvider.Resolve<IFirebaseAnalytics>().PrintFirebaseAnalytics(FirebasePanelEvent.FirstTopUp, true);
                    }
                }
                // Navigation happens whether or not the event was recorded; an exception before
                // this point navigates in the catch below.
                await NavigationService.Navigate<FundingDoneViewModel>();
            }
            catch (Exception ex)
            {
                // Clears any indicator still showing before the fallback navigation.
                Mvx.IoCProvider.Resolve<IAppLoader>().StopIndicator();
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(nameof(PaymentGatewayViewModel), ex);
                // The payment itself succeeded, so the success screen still follows.
                await NavigationService.Navigate<FundingDoneViewModel>();
            }
        }
        #endregion
    }
}
