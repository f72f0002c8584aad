/*
 * Enables or disables each listed component as the node's state maps to a toggle action.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class NEToggleComponents : NodeEventsToggle {
        public MonoBehaviour[] components;

        protected override void ToggleImpl (bool value)
        {
            for(int i=0;i<components.Length;i++)
            {
                components[i].enabled = value;
            }
        }
    }
}
