/*
 * Fetches the signed-in user's email from the Facebook Graph API with a user access token and
 * reads it out of the JSON reply.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace SolveRio.Services.Facebook
{
    public class FacebookService
    {
        public async Task<string> GetEmailAsync(string accessToken)
        {
            using var client = new HttpClient();
            var response = await client.GetStringAsync("https://graph.facebook.com/me?fields=email&access_token=" + accessToken);
            var email = JsonConvert.DeserializeObject<FacebookEmail>(response);
            return email.Email;
        }
    }
}
