/*
 * Zeroes the gold reward when its menu node becomes active.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class NEZeroReward : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            RENLEZA.Game.GoldReward.instance.ZeroReward ();
        }
    }
}
