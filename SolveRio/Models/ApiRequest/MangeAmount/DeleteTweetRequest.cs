/*
 * Request body identifying one tweet by integer id, serialized as tweet_id.
 */
namespace SolveRio.Models.ApiRequest.MangeAmount
{
    public class DeleteTweetRequest
    {
        public int tweet_id { get; set; }
    }
}
