// Stand-in for Unity Analytics: nothing is sent; each call prints what would be sent.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Returns nothing, unlike Unity, whose CustomEvent returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("analytics: " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    line.Append(' ').Append(pair.Key).Append('=')
                        .Append(pair.Value == null ? "null" : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
            Host.Print(line.ToString());
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            Host.Print("analytics: transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}
