/*
 * Switches the listed GameObjects on or off according to the toggle action for the node's state.
 */
using UnityEngine;
using Utility;

namespace RENLEZA.UI.Nodes {
    [RequireComponent(typeof(RENLEZA.UI.Nodes.MenuNode))]
    public class ToggleContent : NodeEventsToggle
    {
        public GameObject[] Content;
        
        protected override void ToggleImpl (bool value)
        {
            CollectionTools.SetActive(Content, value);
        }
    }
}
