/*
 * The "data" value is read directly as the country list, with no wrapping object.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using SolveRio.Models.ApiResponse.Base;
using SolveRio.Models.ApiResponse.Registration;

namespace SolveRio.Models.ApiResponse.PersonalDetails
{
    public class CountryListResponse : BaseResponse
    {
        [JsonProperty("data")]
        public ObservableCollection<Country>CountryList { get; set; }
    }
}
