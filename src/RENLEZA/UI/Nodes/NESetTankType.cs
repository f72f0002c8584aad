/*
 * When its menu node becomes active, sets the configured tank type on the given
 * TankTypeController.
 */
using UnityEngine;
using RENLEZA;

namespace RENLEZA.UI.Nodes {
    public class NESetTankType : NodeEvents
    {
        public RENLEZA.TankType tankType;
        
        public TankTypeController ttc;
        
        protected override void On_Active ()
        {
            base.On_Active ();

            ttc.SetTankType(tankType);
        }
    }
}
