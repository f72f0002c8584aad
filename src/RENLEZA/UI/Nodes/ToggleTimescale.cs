/*
 * Sets the time scale to 1 on enable and 0 on disable, pausing scaled time.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class ToggleTimescale : NodeEventsToggle
    {
        protected override void ToggleImpl (bool value)
        {
            Time.timeScale = value? 1 : 0;
        }
    }
}
