// Stand-in for Unity Ads' Advertisement: ready once initialized; a shown video is only printed.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return initialized;
        }

        // A null zone means the default zone. Nothing plays before Initialize.
        public static void Show(string zoneId, ShowOptions options)
        {
            if (!IsReady(zoneId))
            {
                return;
            }
            Host.Print("ad: video " + (string.IsNullOrEmpty(zoneId) ? "default" : zoneId));
        }
    }
}
