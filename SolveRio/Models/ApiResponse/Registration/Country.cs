/*
 * A country record from the reply. Alpha2_Code is an object, so any JSON value fits. Only
 * DisplayData, which has no JSON name, raises a change event when set.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace SolveRio.Models.ApiResponse.Registration
{
	public class Country : MvxViewModel
	{
		private string _displayData;

		[JsonProperty("num_code")]
		public long NumCode { get; set; }
		[JsonProperty("alpha_2_code")]
		public object Alpha2_Code { get; set; }
		[JsonProperty("alpha_3_code")]
		public string Alpha3_Code { get; set; }
		[JsonProperty("en_name")]
		public string EnName { get; set; }
		[JsonProperty("nationality")]
		public string Nationality { get; set; }

		public string DisplayData
		{
			get => _displayData;
			set
			{
				_displayData = value;
				RaisePropertyChanged(() => DisplayData);
			}
		}
	}
}
