/*
 * Models one node of a menu tree with three states. Setting state only records the next state and
 * fires the matching OnNext event at once; the change itself is applied in LateUpdate, which then
 * fires the matching OnCurrent event. A node listens to its children's OnNext events, so a child
 * turning active or child-active makes the parent child-active, and a child turning inactive makes
 * the parent inactive.
 */
using UnityEngine;

namespace RENLEZA.UI.Nodes
{
    public class MenuNode : MonoBehaviour
    {
        public NodeState currentState;
        public NodeState nextState;
        public MenuNode backNode;
        public MenuNode[] childNodes;

        public delegate void OnNewState();
        public delegate void StateChange(NodeState from, NodeState to);
        public event OnNewState OnCurrent_A;
        public event OnNewState OnCurrent_I;
        public event OnNewState OnCurrent_CA;

        public event OnNewState OnNext_A;
        public event OnNewState OnNext_I;
        public event OnNewState OnNext_CA;

        protected virtual void Awake() 
        {
            foreach(var childNode in childNodes)
            {
                childNode.OnNext_A += OnChildNext_A;
                childNode.OnNext_CA += OnChildNext_CA;
                childNode.OnNext_I += OnChildNext_I;
            }
        }

        protected virtual void Start()
        {
            
        }

        /// <summary>
        /// OnCurrent events fire once per applied change, so Active set twice in one frame yields
        /// one OnCurrent_A; setting the state the node already has fires OnNext but no OnCurrent
        /// event.
        /// </summary>
        protected void LateUpdate()
        {
            if (currentState != nextState)
            {
                var next = nextState;
                var cur = currentState;

                // Updated before the handlers run, so a handler reading state already sees the new
                // value and may request another change.
                currentState = nextState;

                switch(next)
                {
                    case NodeState.Active:
                        Execute(OnCurrent_A);
                        break;
                    case NodeState.ChildActive:
                        Execute(OnCurrent_CA);
                        break;
                    case NodeState.Inactive:
                        Execute(OnCurrent_I);
                        break;
                }
            }
            
            // The component sleeps until the setter enables it again, so LateUpdate costs nothing
            // while no change is pending; a change a handler asked for keeps it awake.
            enabled = currentState != nextState;
        }

        private void Execute(OnNewState onNewState)
        {
            if (onNewState != null)
            {
                onNewState();
            }
        }

        public NodeState state
        {
            get { return currentState; }
            set 
            {
                nextState = value;
                // Wakes LateUpdate so the pending change is applied at the end of the frame.
                enabled = true;

                switch (value)
                {
                    case NodeState.Active:
                        Execute(OnNext_A);
                        break;
                    case NodeState.ChildActive:
                        Execute(OnNext_CA);
                        break;
                    case NodeState.Inactive:
                        Execute(OnNext_I);
                        break;
                }
            }
        }

        protected virtual void OnChildNext_A()
        {
            // Setting state here fires this node's own OnNext events, so the change climbs to its
            // ancestors within the same call.
            state = NodeState.ChildActive;
        }

        protected virtual void OnChildNext_CA()
        {
            state = NodeState.ChildActive;
        }

        protected virtual void OnChildNext_I()
        {
            // A child going inactive makes this node inactive, even if other children are still
            // active.
            state = NodeState.Inactive;
        }

        public virtual void Activate()
        {
            state = NodeState.Active;
        }

        public virtual void Deactivate()
        {
            state = NodeState.Inactive;
        }
    }
}
