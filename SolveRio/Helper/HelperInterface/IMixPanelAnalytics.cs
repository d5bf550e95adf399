/*
 * Abstracts tracking of a single named event for Mixpanel analytics.
 */
namespace SolveRio.Helper.HelperInterface
{
	public interface IMixPanelAnalytics
	{
		void TrackEvent(string EventName);
	}
}
