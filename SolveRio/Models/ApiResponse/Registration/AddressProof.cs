/*
 * A key and value pair from the reply, held in an MvxViewModel; neither property raises change
 * events.
 */
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace SolveRio.Models.ApiResponse.Registration
{
	public class AddressProof : MvxViewModel
	{
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
