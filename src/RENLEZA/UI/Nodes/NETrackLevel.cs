/*
 * Records the loaded scene's name under "Level" in the pending analytics event when its node
 * activates.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class NETrackLevel : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            BattleAnalytics.instance.Add( "Level",
                                          Application.loadedLevelName );
        }
    }
}
