/*
 * Supplies the intro slides: a fixed list of three captions exposed through SliderList, and a
 * TryNowCommand that disables the button and navigates to WelcomeViewModel. The button is enabled
 * again whenever the view reappears, or if navigation throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SolveRio.Helper.HelperInterface;
using SolveRio.ViewModels.Registration;

namespace SolveRio.ViewModels.Tutorial
{
    public class TutorialViewModel : BaseViewModel
    {
        /// <summary>
        /// Invoked at the end of the constructor; the null-conditional invoke means nothing happens
        /// while it is unassigned.
        /// </summary>
        public Action ReloadData;
        private ObservableCollection<string> _sliderList;
        private ICommand _tryNowCommand;

        /// <summary>
        /// Call-to-action caption, taken from the localized resource and upper-cased.
        /// </summary>
        public string LblTryOutNow => Properties.AppResources.Lbl_TryOutNow.ToUpper();

        /// <summary>
        /// Assigning a new collection raises a change notification; edits to the existing
        /// collection notify through ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> SliderList
        {
            get => _sliderList;
            set
            {
                _sliderList = value;
                RaisePropertyChanged(() => SliderList);
            }
        }

        public TutorialViewModel()
        {
            SliderList =
                new ObservableCollection<string>(new[]
                    {
                        "Take your first steps with Bitcoin and invest small amounts",
                        "Automatically buy Bitcoin every time someone tweets about Donald Trump",
                        "You're in total control authorize every transaction"
                    }
                );
            ReloadData?.Invoke();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ButtonEnabled = true;
        }

        public ICommand TryNowCommand => _tryNowCommand = _tryNowCommand ?? new MvxCommand(ProcessTryNowCommand);

        /// <summary>
        /// Tag passed to DebugLog when ProcessTryNowCommand fails.
        /// </summary>
        const string className = "TutorialViewModel";

        private void ProcessTryNowCommand()
        {
            try
            {
                ButtonEnabled = false;
                // The task returned by Navigate is not awaited, so only exceptions thrown
                // synchronously reach the catch below.
                NavigationService.Navigate<WelcomeViewModel>();
            }
            catch (Exception ex)
            {
                ButtonEnabled = true;
                Mvx.IoCProvider.Resolve<IAppLogger>().DebugLog(className, ex);
            }
        }

    }
}
