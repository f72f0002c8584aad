/*
 * Asks the level loading controller to restart when its menu node becomes active.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes
{   
    public class NERestart : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            LevelLoadingController.instance.Restart();
        }
    }
}
