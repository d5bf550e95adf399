/*
 * Gives the shared web page screen the Privacy Policy title and link.
 */
using SolveRio.Utility;

namespace SolveRio.ViewModels.More
{
    public class PrivacyPolicyViewModel : WebPageViewModel
    {
        public PrivacyPolicyViewModel() : base("Privacy Policy", AppConstants.PrivacyLink) { }
    }
}
