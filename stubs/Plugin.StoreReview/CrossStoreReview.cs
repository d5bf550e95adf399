// Stand-in for Plugin.StoreReview: OpenStoreReviewPage prints "[store-review] <appId>".
using System;

namespace Plugin.StoreReview
{
    public class StoreReview
    {
        /// <summary>
        /// No store page opens here, unlike the real plugin.
        /// </summary>
        public void OpenStoreReviewPage(string appId) => Console.WriteLine("[store-review] " + appId);
    }

    public static class CrossStoreReview
    {
        public static StoreReview Current { get; } = new StoreReview();
    }
}
