using System;
using SolveRio.Utility;

namespace SolveRio.ViewModels.More
{
    /// <summary>
    /// Fee schedule document. ReloadData is set by the view and is handed WebUrl each time the
    /// screen appears.
    /// </summary>
    public class FeeScheduleViewModel : WebPageViewModel
    {
        public Action<string> ReloadData;

        public FeeScheduleViewModel() : base("Fee schedule", AppConstants.FeesLink) { }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            ReloadData?.Invoke(WebUrl);
        }
    }
}
