/*
 * Shows a video ad when its menu node becomes active, skipping it if no ads manager exists.
 */
using UnityEngine;
using Ads;

namespace RENLEZA.UI.Nodes {
    public class NEShowVideo : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();

            if(AdsManager.instance)
            {
                AdsManager.instance.ShowVideo();
            }
        }
    }
}
