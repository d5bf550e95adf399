/*
 * Gives the shared web page screen the About us title and link.
 */
using SolveRio.Utility;

namespace SolveRio.ViewModels.More
{
    public class AboutUsViewModel : WebPageViewModel
    {
        public AboutUsViewModel() : base("About us", AppConstants.AboutUsLink) { }
    }
}
