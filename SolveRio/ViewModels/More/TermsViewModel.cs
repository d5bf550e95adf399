/*
 * Gives the shared web page screen the Terms & Conditions title and link.
 */
using SolveRio.Utility;

namespace SolveRio.ViewModels.More
{
    public class TermsViewModel : WebPageViewModel
    {
        public TermsViewModel() : base("Terms & Conditions", AppConstants.TnCLink) { }
    }
}
