/*
 * Starts the game through the level loading controller when its menu node becomes active.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes
{   
    public class NEStartGame : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            LevelLoadingController.instance.StartGame();
        }
    }
}
