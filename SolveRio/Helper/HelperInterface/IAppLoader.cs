/*
 * Lets shared code show and stop a platform busy indicator.
 */
namespace SolveRio.Helper.HelperInterface
{
    public interface IAppLoader
    {
        void ShowIndicator();
        void StopIndicator();
    }
}
