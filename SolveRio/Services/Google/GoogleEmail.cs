/*
 * Shapes the Google reply, in which the email sits inside a nested data object.
 */
namespace SolveRio.Services.Google
{
    public class GoogleEmail
    {
        public GoogleEmailData Data { get; set; }
    }

    public class GoogleEmailData {

        public string Email { get; set; }
    }
}
