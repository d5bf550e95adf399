// Stand-in for Plugin.FacebookClient: a plain sign-in stand-in. LoginAsync completes and sets
// ActiveToken to "facebook:" + the e-mail in SOLVERIO_SIGNIN_EMAIL (default facebook.user@example.com).
using System;
using System.Threading.Tasks;

namespace Plugin.FacebookClient
{
    public enum FacebookActionStatus { Completed, Canceled, Unauthorized, Error }

    public class FacebookResponse<T>
    {
        public FacebookActionStatus Status { get; set; }
        public T Data { get; set; }
        public string Message { get; set; }
    }

    public class FacebookClient
    {
        public string ActiveToken { get; private set; }

        public Task<FacebookResponse<bool>> LoginAsync(string[] permissions)
        {
            // permissions is ignored and the result is always Completed, whereas the real plugin
            // runs Facebook's login and can report Canceled or Error.
            var email = Environment.GetEnvironmentVariable("SOLVERIO_SIGNIN_EMAIL");
            if (string.IsNullOrEmpty(email))
                email = "facebook.user@example.com";
            ActiveToken = "facebook:" + email;
            Console.WriteLine("[facebook] signed in as " + email);
            return Task.FromResult(new FacebookResponse<bool> { Status = FacebookActionStatus.Completed, Data = true });
        }
    }

    public static class CrossFacebookClient
    {
        public static FacebookClient Current { get; } = new FacebookClient();
    }
}
