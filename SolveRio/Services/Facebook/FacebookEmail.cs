/*
 * Holds the email field that the Facebook Graph reply is deserialized into.
 */
namespace SolveRio.Services.Facebook
{
    public class FacebookEmail
    {
        public string Email { get; set; }
    }
}
