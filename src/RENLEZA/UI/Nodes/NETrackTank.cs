/*
 * Records the selected tank's team-one prefab name under "SelectedTank" in pending analytics on
 * node activation.
 */
using UnityEngine;
using RENLEZA;

namespace RENLEZA.UI.Nodes {
    public class NETrackTank : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            BattleAnalytics.instance.Add( "SelectedTank",
                                          TankDataManager.instance.selectedTank.tankPrefabTeam1.name );
        }
    }
}
