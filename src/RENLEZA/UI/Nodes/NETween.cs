/*
 * When its node becomes active, plays a tween forward or in reverse and, when it finishes, moves
 * the menu to nextNode.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes 
{
    public class NETween : NodeEvents
    {
        public enum Direction { Forward, Reverse }

        public UITweener tween;

        public MenuNode nextNode;
        public Direction direction;
            
        EventDelegate tweenFinished;
        protected override void Awake ()
        {
            base.Awake ();

            // Kept as one instance so the same delegate can be added on activation and removed on
            // finish.
            tweenFinished = new EventDelegate(OnTweenFinished);
        }
        
        protected override void On_Active ()
        {
            base.On_Active ();
            tween.AddOnFinished(tweenFinished);

            switch(direction)
            {
                case Direction.Forward:
                    tween.PlayForward();
                break;
                case Direction.Reverse:
                    tween.PlayReverse();
                break;
            }
        }

        void OnTweenFinished()
        {
            // Removed first so a later play of this tween outside this node does not move the menu
            // again.
            tween.RemoveOnFinished(tweenFinished);
            Menu.instance.MoveTo(nextNode);
        }
    }
}
