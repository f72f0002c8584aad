/*
 * Plays a timed reveal when its menu node becomes active: each item's content is switched on, with
 * its sound, once the elapsed time reaches the item's time. The timer uses unscaled time, so it
 * keeps running while the time scale is zero. When every item has run, the component disables
 * itself and moves the menu to the next node if one is set.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes {
    public class AnimatedToggleContent : NodeEvents
    {
        [System.Serializable]
        public class AnimationItem
        {
            public float time;
            public AudioClip AudioClip;
            public GameObject[] content;

            [HideInInspector]
            public bool HasRun;
        }

        [SerializeField]
        public AnimationItem[] AnimationItems;

        public MenuNode nextNode;

        float timer;
        bool playing;
        bool launched;

        protected override void Awake ()
        {
            base.Awake ();

        }

        protected override void On_Active ()
        {
            base.On_Active ();
            Play();
        }

        public void Play()
        {
            MusicPlayer.Instance.Stifle(4f);

            // Only the first call starts the sequence; every call still calls MusicPlayer.Stifle.
            if(!launched)
            {
                playing = true;
                launched = true;
            }
        }

        void Finish()
        {
            playing = false;
            enabled = false;

            if(nextNode != null)
                Menu.instance.MoveTo(nextNode);
        }

        protected void Update()
        {
            if(!playing) return;

            var anyNotRun = false;

            for(int i=0;i<AnimationItems.Length;i++)
            {
                var item = AnimationItems[i];
                
                if(!item.HasRun)
                {
                    if(timer >= item.time)
                    {
                        item.HasRun = true;

                        if(item.AudioClip)
                            SoundPlayer.instance.Play(item.AudioClip);

                        Utility.CollectionTools.SetActive(item.content,true);
                    }
                    else
                    {
                        anyNotRun = true;
                    }  
                }
            }

            // The timer stops once all items have run; items due together run in one frame, so
            // times 0 and 0.5 both fire on a frame where the timer has reached 0.6.
            if(anyNotRun)
                timer += Time.unscaledDeltaTime;
            else
            {
                Finish();
            }
        }
    }
}
