/*
 * Request body with one recipient_email string, keyed directly by the property name.
 */
namespace SolveRio.Models.ApiRequest.Payout
{
    public class CheckSkrillEmailRequest
    {
        public string recipient_email { get; set; }
    }
}
