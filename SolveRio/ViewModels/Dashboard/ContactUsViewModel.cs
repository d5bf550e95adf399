/*
 * Backs the help screen: a fixed list of question-and-answer entries built in the constructor, a
 * contact action, and navigation to detail pages. Selecting an entry writes a navigation parameter
 * into the shared INavigationParameter service and then navigates, so the destination can read it
 * on creation. Entries flagged ISForSVD go to the SVD detail page instead of the generic answer
 * page. The contact command uses the stored support address, falling back to a constant, and opens
 * it through a view callback on iOS or a mailto link elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using MvvmCross.Commands;
using Xamarin.Essentials;
using SolveRio.Helper;
using SolveRio.Helper.HelperInterface;
using SolveRio.Models;
using SolveRio.Utility;
using static MvvmCross.Mvx;

namespace SolveRio.ViewModels.Dashboard
{
    public class ContactUsViewModel : BaseViewModel
    {
        #region Constructor

        public ContactUsViewModel()
        {
            // Built once per instance and never reloaded; the order here is the display order.
            // Only the last entry sets ISForSVD, which routes it to the separate SVD page in
            // ProcessSelectFAQCommand.
            FAQList = new ObservableCollection<FAQData>()
            {
                new FAQData(){Question = "How can I pay out?",Answer="You’ll find the PAYOUT button on the bottom on your dashoard if your account is verified.\n\nPress it and you have two options for a payout. \n1. Payout to an IBAN bank account \n2. Payout to a skrill account.If you don’t have one yet you can easily set up one at skrill.com \n\n Now select one of them. The rest is easy and self explaining. Simply go with the flow."},
                new FAQData(){Question = "How can I top up?",Answer="If you already passed the verification process just press the INSTANT BITCOIN BUY button on your dashbord, enter the amount you’d like to convert and pay with your credit card. That’s it.\n\nIf your account isn’t verified yet, you’ll first need to go through the account verifiaction process. Don’t worry. It will only take some minutes and your data is in good hands with us (see our Privacy Policy). All you need is a valid ID document and a proof of residence (e.g. a bill).\n\n As soon as your account was verified successfully you can proceed as described above."},
                new FAQData(){Question = "Can I buy only Bitcoin?",Answer="For your convenience we’re tring to keep the app as simple as possible. So yes, at the moment it’s only Bitcoin – the crypto currency with the highest market capitalization.\n\nIf we see that there is a demand we can easily include others. Please contact us and tell us which other crypto currencies you would like to have.\n\n\n\n"},
                new FAQData(){Question = "Can I use another Conversion rule?",Answer="For your convenience we’re trying to keep the app as simple as possible. So no, at the moment  it’s only the Elon Musk tweets. But we can imagine many, many more.\n\n\n\nIf we see that there is a demand we can easily include others. So please contact us and tell us about your idea of a rule. Who knows – maybe you’ll find it in your app sooner than you think.\n\n\n\n"},
                new FAQData(){Question = "Why do I need to verify my account?",Answer="To minimize unlawful activity, banks and other institutions like selvevex are forced by law to verify their customer’s identity and monitor their financial transactions. In other words, we have to comply with international legislation that has been developed for maximum financial transparency and security.\n\nTo prevent money launderers, scammers, and other criminals from using financial institutions to their benefit, (i.e., legalizing money obtained from criminal activities), there are two main policies: AMLD (Anti-money laundering directive) \nThis basically states that you must provide the source of the funds if requested.KYC (Know your customer) policy (this is our account verification) states that you must provide proof of identity before you can start depositing, withdrawing or cashing out. \n\nOtherwise, you can only opperate the app in DEMO mode."},
                new FAQData(){Question = "How can I reset my PIN?",Answer="There are two easy ways to do this: \n1. Just follow the ‘FORGOT PIN’ instructions when you are asked to enter your PIN or \n2. reset your PIN by logging out and logging in again. You’ll find the LOG OUT button top right on your ‘PROFILE’. Just make sure that you remember the email address and the password your account is registered to (if you forgot this, please also follow the ‘FORGOT PASSWORD’ instructions).\n\n\n\n"},
                new FAQData(){Question = "What is SVD?",Answer="The SVD token is the utility token for all transaction fees in the selvevex app.\n\nTechnically speaking: with every transaction you literally buy small amounts of SVD which are used to cover your transaction fees.That is all happening in the background, so you don’t have to bother.\n\nTo deposit and use your SVD tokens for the transactions fees in the selvevex app please contact us: info@mail.example \n\nFor more infomation about the SVD token and the norvimex ICO please check out token.example",ISForSVD=true},
            };
        }

        #endregion

        #region Actions

        /// <summary>
        /// Set by the iOS view, which receives the chosen address; if nothing has set it, the iOS
        /// contact command does nothing.
        /// </summary>
        public Action<string> OpenEmailClient;

        #endregion

        #region Properties

        public string PageTitle => "FAQ";

        /// <summary>
        /// The setter notifies only when the whole collection is replaced; adds or removes inside
        /// it are reported by ObservableCollection itself.
        /// </summary>
        ObservableCollection<FAQData> _FAQList;
        public ObservableCollection<FAQData> FAQList
        {
            get { return _FAQList; }
            set
            {
                _FAQList = value;
                RaisePropertyChanged(() => FAQList);
            }
        }

        #endregion

        #region Commands

        ICommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxCommand(ProcessBackCommand);
                return _backCommand;
            }
        }

        ICommand _selectFAQCommand;
        public ICommand SelectFAQCommand
        {
            get
            {
                // Typed command: the bound list passes the tapped FAQData in as the parameter.
                _selectFAQCommand = _selectFAQCommand ?? new MvxCommand<FAQData>(ProcessSelectFAQCommand);
                return _selectFAQCommand;
            }
        }

        ICommand _contactUsCommand;
        public ICommand ContactUsCommand
        {
            get
            {
                _contactUsCommand = _contactUsCommand ?? new MvxCommand(ProcessContactUsCommand);
                return _contactUsCommand;
            }
        }

        #endregion

        #region Methods

        void ProcessBackCommand()
        {
            NavigationService.Close(this);
        }        

        /// <summary>
        /// On both platforms a null or empty stored support address falls back to
        /// AppConstants.ContactUsEmail. For example, with no stored address on Android the launched
        /// URI is "mailto:" followed by that constant.
        /// </summary>
        void ProcessContactUsCommand()
        {
            try
            {
                if(IsiOS)
                {
                    if (string.IsNullOrEmpty(AppStorageData.SUPPORTEMAIL))
                    {
                        OpenEmailClient?.Invoke(AppConstants.ContactUsEmail);
                    }
                    else
                    {
                        OpenEmailClient?.Invoke(AppStorageData.SUPPORTEMAIL);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(AppStorageData.SUPPORTEMAIL))
                    {
                        // OpenAsync is not awaited, so the command returns before the mail app
                        // opens.
                        Launcher.OpenAsync("mailto:"+AppConstants.ContactUsEmail);
                    }
                    else
                    {
                        Launcher.OpenAsync("mailto:" +AppStorageData.SUPPORTEMAIL);
                    }
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("ContactUsViewModel", ex);
            }
        }

        /// <summary>
        /// Parameters are written to the shared service before Navigate so the new view model can
        /// read them when it is built. The list is replaced rather than appended, so only this
        /// entry's key is present. A null selectedFaq throws on the ISForSVD read and is caught and
        /// logged.
        /// </summary>
        void ProcessSelectFAQCommand(FAQData selectedFaq)
        {
            try
            {
                if(selectedFaq.ISForSVD)
                {
                    // The SVD page receives only the IsFromHelp flag, not the selected entry.
                    IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>() { new Tuple<string, object>(AppConstants.NavigationParamKeys.IsFromHelp, true) };

                    NavigationService.Navigate<Dashboard.SVDDetailViewModel>();
                }
                else
                {
                    IoCProvider.Resolve<INavigationParameter>().Parameters = new List<Tuple<string, object>>() { new Tuple<string, object>(AppConstants.NavigationParamKeys.SelectedFAQ, selectedFaq) };

                    NavigationService.Navigate<FAQDetailViewModel>();
                }
            }
            catch (Exception ex)
            {
                IoCProvider.Resolve<IAppLogger>().DebugLog("ContactUsViewModel", ex);
            }
        }
        #endregion
    }

}
