/*
 * Collects key-value pairs for one custom analytics event and sends them under eventName on
 * request. It also listens to the ads manager: each interstitial or video shown adds a ShowAd
 * entry and records a fixed-value transaction in USD. Menu node handlers such as NETrackEvent call
 * Add and Send.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using Ads;

namespace RENLEZA
{
    public class BattleAnalytics : MonoBehaviour
    {
        private static BattleAnalytics _instance;
        public static BattleAnalytics instance
        {
            get
            {
                if ( _instance == null )
                {
                    _instance = FindObjectOfType<BattleAnalytics>();
                }

                return _instance;
            }
        }
        public string eventName;

        private Dictionary<string, object> eventData;

        void Awake ()
        {
            eventData = new Dictionary<string, object>();
            AdsManager.instance.OnInterstitialShow += instance_OnInterstitialShow;
            AdsManager.instance.OnVideoShow += instance_OnVideoShow;
        }

        void instance_OnVideoShow ()
        {
            Add( "ShowAd",
                 "Video"
            );
            UnityEngine.Analytics.Analytics.Transaction( "Video", 0.005m, "USD" );
        }

        void instance_OnInterstitialShow ()
        {
            Add( "ShowAd",
                 "Interstitial"
            );
            UnityEngine.Analytics.Analytics.Transaction( "Interstitial", 0.0013m, "USD" );
        }

        void OnDestroy ()
        {
            AdsManager.instance.OnInterstitialShow -= instance_OnInterstitialShow;
            AdsManager.instance.OnVideoShow -= instance_OnVideoShow;
        }

        public void Add ( string key, string data )
        {
            // The first value for a key wins and later Add calls with the same key are ignored, so
            // after a video and then an interstitial, ShowAd still holds "Video".
            if ( !eventData.ContainsKey( key ) )
                eventData.Add( key, data );
        }

        public void Send ()
        {
            // Nothing is sent while no pairs were added; the dictionary is not cleared after
            // sending.
            if ( eventData.Count > 0 )
                UnityEngine.Analytics.Analytics.CustomEvent( eventName, eventData );
        }
    }
}
