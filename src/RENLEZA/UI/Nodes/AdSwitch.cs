/*
 * Base for menu nodes that run MakeAction on one chosen node transition. The state field picks
 * which of the three NodeEvents hooks triggers it, after the base hook has run. Subclasses
 * override MakeAction; here it does nothing.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes
{
    public class AdSwitch : NodeEvents
    {
        public enum State
        {
            Active    = 0,
            Inactive  = 1,
            ChildActive = 2
        }

        /// <summary>
        /// Ad unit ID that subclasses pass to the ads manager.
        /// </summary>
        public string    adId;
        public State     state = State.Active;

        protected virtual void MakeAction()
        {

        }


        protected override void On_Active()
        {
            base.On_Active();
            if (state == State.Active)
            {
                MakeAction();
            }

        }

        protected override void On_Inactive()
        {
            base.On_Inactive();
            if (state == State.Inactive)
            {
                MakeAction();
            }
            
        }

        protected override void On_ChildActive()
        {
            base.On_ChildActive();
            if (state == State.ChildActive)
            {
                MakeAction();
            }
        }

    }
}
