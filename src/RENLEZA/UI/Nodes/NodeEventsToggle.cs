/*
 * Maps each node state to a configured toggle action and hands Enable or Disable to the subclass
 * as true or false. The state handlers are sealed, so subclasses only implement ToggleImpl.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public abstract class NodeEventsToggle : NodeEvents
    {
        public ToggleAction OnActive;
        public ToggleAction OnChildActive;
        public ToggleAction OnInactive;

        protected abstract void ToggleImpl(bool value);
        
        protected sealed override void On_Active ()
        {
            ToggleSwitch(OnActive);
        }
        
        protected sealed override void On_ChildActive ()
        {
            ToggleSwitch(OnChildActive);
        }
        
        protected sealed override void On_Inactive ()
        {
            ToggleSwitch(OnInactive);
        }
        
        void ToggleSwitch(ToggleAction action)
        {
            switch(action)
            {
                // Ignore leaves whatever the previous state set.
                case ToggleAction.Ignore:
                break;
                case ToggleAction.Enable:
                    ToggleImpl(true);
                break;
                case ToggleAction.Disable:
                    ToggleImpl(false);
                break;
            }
        }
    }
}
