/*
 * On node activation, adds one key-value pair to the pending analytics event and, if send is set,
 * sends it.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class NETrackEvent : NodeEvents
    {
        public string key;
        public string data;
        public bool send;

        protected override void On_Active ()
        {
            base.On_Active ();
            BattleAnalytics.instance.Add( key, data );

            if(send)
                BattleAnalytics.instance.Send();
        }
    }
}
