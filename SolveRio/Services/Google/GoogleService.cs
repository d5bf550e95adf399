/*
 * Fetches the user's email from Google's userinfo endpoint, sending the token in the Authorization
 * header, and unwraps it from the nested data object.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace SolveRio.Services.Google
{
    public class GoogleService
    {
        public async Task<string> GetEmailAsync(string tokenType, string accessToken)
        {
            // With a tokenType of "Bearer", the header reads "Bearer" followed by the access
            // token.
            using var client = new HttpClient
            {
                DefaultRequestHeaders =
                {
                    Authorization = new AuthenticationHeaderValue(tokenType, accessToken)
                }
            };
            var response = await client.GetStringAsync("https://www.googleapis.com/userinfo/email?alt=json");
            var email = JsonConvert.DeserializeObject<GoogleEmail>(response);
            return email.Data.Email;
        }
    }
}
