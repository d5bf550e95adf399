/*
 * Implements IMixPanelAnalytics through a single async TrackEvent method taking an event name.
 */
using SolveRio.Helper.HelperInterface;

namespace SolveRio.Helper
{
    public class MixPanelAnalytics : IMixPanelAnalytics
    {
        public async void TrackEvent(string EventName)
        {
        }
    }
}
