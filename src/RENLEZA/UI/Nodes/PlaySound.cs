/*
 * Plays a clip each time its node becomes active, or only on the first activation when
 * onlyFirstTime is set.
 */
using UnityEngine;




namespace RENLEZA.UI.Nodes {
    public class PlaySound : NodeEvents
    {
        public AudioClip clip;
        public bool onlyFirstTime;
        bool firstTime = true;

        protected override void On_Active ()
        {
            base.On_Active ();

            if(firstTime || !onlyFirstTime)
            {
                firstTime = false;
                SoundPlayer.instance.Play(clip);
            }
        }
        
    }
}
