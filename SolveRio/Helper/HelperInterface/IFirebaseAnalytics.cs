/*
 * Reports a screen name to analytics; isForFB defaults to true.
 */
namespace SolveRio.Helper.HelperInterface
{
	public interface IFirebaseAnalytics
	{
		void PrintFirebaseAnalytics(string screenName, bool isForFB = true);
    }
}
