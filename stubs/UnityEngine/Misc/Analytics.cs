// Stand-in for the engine's analytics: each event is printed to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Log(string name, IDictionary<string, object> data)
        {
            string args = data == null ? "" : string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics " + name + " {" + args + "}");
            // Every call gives Ok here, whereas Unity's analytics can give other results, such as
            // NotInitialized.
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
            => Log(customEventName, eventData);

        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null)
            => Log("level_complete " + levelName, eventData);

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null)
            => Log("level_fail " + levelName, eventData);

        /// <summary>
        /// itemType and level are left out of the logged line, and a null transactionId adds
        /// nothing to it.
        /// </summary>
        public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId,
            string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
            => Log("iap_transaction " + transactionContext + " " + itemId + " " + price + " " + transactionId, eventData);
    }
}
