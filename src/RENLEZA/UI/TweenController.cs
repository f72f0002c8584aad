/*
 * Shows and hides its GameObject with position tweens. Hide plays the back tween if one is set,
 * else the forward tween in reverse; when that hiding tween finishes the object is deactivated,
 * while Show reactivates it and plays forward. The forward flag keeps a finish that arrives after
 * a new Show from hiding the object.
 */
using UnityEngine;

namespace RENLEZA.UI {
    public class TweenController : MonoBehaviour
    {
        public TweenPosition forwardTweenPosition;
        public TweenPosition backTweenPosition;

        bool forward;

        void Awake()
        {
            if(backTweenPosition != null)
                backTweenPosition.ResetToBeginning();

            if(forwardTweenPosition != null)
                forwardTweenPosition.ResetToBeginning();

            // The deactivate callback goes on whichever tween does the hiding; without a back
            // tween this needs forwardTweenPosition set.
            if(backTweenPosition)
            {
                backTweenPosition.AddOnFinished(
                    ()=>{
                        if(!forward && gameObject.activeSelf)
                            NGUITools.SetActiveSelf(gameObject, false);
                    });
            }
            else
            {
                forwardTweenPosition.AddOnFinished(
                    ()=>{
                        if(!forward && gameObject.activeSelf)
                            NGUITools.SetActiveSelf(gameObject, false);
                    });
            }
        }
        
        public void Show()
        {
            if(!gameObject.activeSelf)
                NGUITools.SetActiveSelf(gameObject, true);
            forward = true;

            // With a back tween the forward tween stays at its end after a Show, so it starts again.
            if(backTweenPosition)
                forwardTweenPosition.ResetToBeginning();
            forwardTweenPosition.PlayForward();
        }

        public void Hide()
        {
            forward = false;
            
            if(backTweenPosition)
            {
                // Restarted from its start, since a previous hide left it at its end.
                backTweenPosition.ResetToBeginning();
                backTweenPosition.PlayForward();
            }
            else
                forwardTweenPosition.PlayReverse();
        }
    }
}
