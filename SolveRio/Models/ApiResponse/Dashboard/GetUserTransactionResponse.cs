/*
 * Transaction history response: a bindable collection of UserTransaction rows, a per-currency
 * symbol table and bank transfer details. Each UserTransaction holds server fields plus display
 * properties that notify bindings when set. Its SVDCommand is created lazily and forwards the row
 * to whatever ShowSVDCommand has been assigned.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SolveRio.Models.ApiResponse.Base;

namespace SolveRio.Models.ApiResponse.Dashboard
{
    public class UserTransactionResponse : BaseResponse
    {
        /// <summary>
        /// ObservableCollection, so adding or removing rows after deserialization notifies bound
        /// lists.
        /// </summary>
        [JsonProperty("data")]
        public ObservableCollection<UserTransaction> Data { get; set; }

        /// <summary>
        /// Maps exactly three keys, EUR, USD and GBP; symbols for any other currency have no
        /// property to land in.
        /// </summary>
        [JsonProperty("currency_symbol")]
        public CurrencySymbol CurrencySymbol { get; set; }

        [JsonProperty("btfrData")]
        public BtfrData BtfrData { get; set; }

    }

    /// <summary>
    /// Bank transfer details: beneficiary name, IBAN and BIC as strings.
    /// </summary>
    public class BtfrData
    {
        [JsonProperty("beneficiary")]
        public string Beneficiary { get; set; }

        [JsonProperty("iban")]
        public string Iban { get; set; }

        [JsonProperty("bic")]
        public string Bic { get; set; }
    }

    /// <summary>
    /// Deserialized row that also acts as a bindable item: JSON-mapped fields are plain
    /// auto-properties, while the display fields below raise PropertyChanged.
    /// </summary>
    public class UserTransaction : MvxViewModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("currency_code")]
        public string CurrencyCode { get; set; }

        [JsonProperty("total_fees")]
        public string TotalFees { get; set; }

        [JsonProperty("total_amount")]
        public string TotalAmount { get; set; }

        [JsonProperty("crypto_value")]
        public string CryptoValue { get; set; }

        [JsonProperty("crypto_exchange_rate")]
        public string CryptoExchangeRate { get; set; }

        [JsonProperty("payin_transaction")]
        public PayinTransaction PayinTransaction { get; set; }

        [JsonProperty("payout_transaction")]
        public PayoutTransaction PayoutTransaction { get; set; }

        [JsonProperty("payout_method")]
        public string PayoutMethod { get; set; }

        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }

        /// <summary>
        /// Has no JsonProperty and raises no change notification, unlike the display properties
        /// below.
        /// </summary>
        public string DisplayPayoutMethod { get; set; }

        /// <summary>
        /// Each display setter stores the value and then raises PropertyChanged, even when the
        /// value is unchanged.
        /// </summary>
        private string _selectedAmountValue;
        public string SelectedAmountValue
        {
            get { return _selectedAmountValue; }
            set
            {
                _selectedAmountValue = value;
                RaisePropertyChanged(() => SelectedAmountValue);
            }
        }

        private string _BTCAmount;
        public string BTCAmount
        {
            get { return _BTCAmount; }
            set
            {
                _BTCAmount = value;
                RaisePropertyChanged(() => BTCAmount);
            }
        }

        private string _displayTimestamp;
        public string DisplayTimestamp
        {
            get { return _displayTimestamp; }
            set
            {
                _displayTimestamp = value;
                RaisePropertyChanged(() => DisplayTimestamp);
            }
        }

        private string _displayType;
        public string DisplayType
        {
            get { return _displayType; }
            set
            {
                _displayType = value;
                RaisePropertyChanged(() => DisplayType);
            }
        }

        private string _imageType;
        public string ImageType
        {
            get { return _imageType; }
            set
            {
                _imageType = value;
                RaisePropertyChanged(() => ImageType);
            }
        }

        /// <summary>
        /// Plain auto-property, so changing it after binding does not refresh the view.
        /// </summary>
        public string PayIcon { get; set; }

        /// <summary>
        /// Assigned from outside; when SVDCommand runs it receives this UserTransaction as its
        /// parameter.
        /// </summary>
        public ICommand ShowSVDCommand
        {
            get;
            set;
        }

        private ICommand _SVDCommand;

        public ICommand SVDCommand
        {
            get
            {
                // Built on first read and reused afterwards, so bindings always get the same
                // MvxCommand instance.
                _SVDCommand = _SVDCommand ?? new MvxCommand(ProcessSVDCommand);
                return _SVDCommand;
            }
        }

        private void ProcessSVDCommand()
        {
            // Passes this row by reference, so the handler can read or change its fields; with no
            // handler set nothing happens.
            ShowSVDCommand?.Execute(this);
        }
    }

    /// <summary>
    /// Symbol strings keyed by upper-case currency code.
    /// </summary>
    public class CurrencySymbol
    {
        [JsonProperty("EUR")]
        public string Eur { get; set; }

        [JsonProperty("USD")]
        public string Usd { get; set; }

        [JsonProperty("GBP")]
        public string Gbp { get; set; }
    }

    public class PayinTransaction
    {
        [JsonProperty("amount")]
        public string Amount { get; set; }

        [JsonProperty("transaction_fee")]
        public string TransactionFee { get; set; }

        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class PayoutTransaction
    {
        /// <summary>
        /// Amount and fees are typed object, so each holds a number or a string exactly as the
        /// serializer produced it.
        /// </summary>
        [JsonProperty("amount")]
        public object Amount { get; set; }

        [JsonProperty("payout_fee")]
        public object PayoutFee { get; set; }

        [JsonProperty("transaction_fee")]
        public object TransactionFee { get; set; }

        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("svd_exchange_rate")]
        public string SvdExchangeRate { get; set; }
    }



}
