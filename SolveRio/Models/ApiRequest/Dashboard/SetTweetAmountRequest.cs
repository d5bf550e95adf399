/*
 * Request body with one double amount, serialized under the lowercase property name.
 */
namespace SolveRio.Models.ApiRequest.Dashboard
{
    public class SetTweetAmountRequest
    {
        public double amount { get; set; }

    }
}
