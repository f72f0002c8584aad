/*
 * Base for components that react to a MenuNode on the same GameObject: on Awake it checks whether
 * the component applies to this build and platform and, if so, hooks the node's OnCurrent events
 * to virtual On_Active, On_ChildActive and On_Inactive methods. Subclasses override those methods
 * to load levels, move the menu, change rewards or show the loading screen. The file also holds
 * several such subclasses, most of them single actions; NEConMoveTo narrows NEMoveTo by the
 * ads-removed setting.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENLEZA.UI.Nodes
{
    public class NodeEvents : MonoBehaviour
    {
        public List<Usage> nativePlatforms;
        public List<Platforms> platforms;

        protected MenuNode MyNode { get; private set; }

        protected bool useWithCurrentPlatform { get; private set; }

        protected virtual void Awake ()
        {
            useWithCurrentPlatform = false;
            CheckPlatform();

            // Without a match nothing is subscribed, so the subclass's handlers never run.
            if(useWithCurrentPlatform)
            {
                MyNode = GetComponent<MenuNode>();

                // Without a MenuNode on the same object the handlers are never called.
                if(MyNode != null)
                {
                    MyNode.OnCurrent_I += On_Inactive;
                    MyNode.OnCurrent_A += On_Active;
                    MyNode.OnCurrent_CA += On_ChildActive;
                }
            }
        }

        void CheckPlatform ()
        {
            bool nativeMatch = false;
            // Only All, Mobile and Android count as a native match; any other listed value is
            // ignored.
            for(int i=0;i<nativePlatforms.Count;i++)
            {
                if(nativePlatforms[i] == Usage.All)
                    nativeMatch = true;
                if(nativePlatforms[i] == Usage.Mobile)
                    nativeMatch = true;
                if(nativePlatforms[i] == Usage.Android)
                    nativeMatch = true;
            }

            bool platformMatch = false;
            for(int i=0;i<platforms.Count;i++)
            {
                if(platforms[i] == AppSettings.instance.currentPlatform)
                    platformMatch = true;
            }

            // An empty list means no restriction: nativePlatforms holding Android with platforms
            // empty gives a match, while nativePlatforms holding only other values gives none.
            if(nativePlatforms.Count == 0)
                nativeMatch = true;

            if(platforms.Count == 0)
                platformMatch = true;

            useWithCurrentPlatform = nativeMatch && platformMatch;
        }

        protected virtual void OnDestroy ()
        {
            // MyNode is only set when the platform matched, so nothing is unsubscribed otherwise.
            if(MyNode != null)
            {
                MyNode.OnCurrent_A -= On_Active;
                MyNode.OnCurrent_CA -= On_ChildActive;
                MyNode.OnCurrent_I -= On_Inactive;
            }
        }

        protected virtual void OnEnable ()
        {
        }

        protected virtual void OnDisable ()
        {
        }

        protected virtual void On_Inactive ()
        {
        }

        protected virtual void On_Active ()
        {
        }

        protected virtual void On_ChildActive ()
        {
        }
    }

    public class NEConMoveTo : NEMoveTo {
        public Ads.AdsState UseWithAdsState;

        protected override void On_Active ()
        {
            // AdsState.Any always proceeds; Off proceeds only when ads were removed, On only while
            // they are not.
            bool useTo = ( UseWithAdsState == Ads.AdsState.Any ) ||
                         ( UseWithAdsState == Ads.AdsState.Off && Ads.AdsSettings.adsRemoved ) ||
                         ( UseWithAdsState == Ads.AdsState.On && !Ads.AdsSettings.adsRemoved );

            if(useTo)
                base.On_Active ();
        }
    }
    
    public class NEDoubleReward : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            RENLEZA.Game.GoldReward.instance.DoubleReward ();
        }
    }
    
    public class NELoadMenu : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            LevelLoadingController.instance.LoadMenu();
        }
    }
    
    
    public class NELoadNext : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            LevelLoadingController.instance.LoadNext();
        }
    }
    
    public class NELoadShop : NodeEvents
    {
        protected override void On_Active ()
        {
            base.On_Active ();
            LevelLoadingController.instance.LoadShop();
        }
    }


    public class NELoading : NodeEvents {
        public enum Action { Show, Hide }

        public Action action;

        public MenuNode nextNode;

        protected override void On_Active ()
        {
            base.On_Active ();

            // Registered before Show or Hide so the finish callback is in place when the loading
            // screen completes.
            UILoading.instance.AddOnFinished( OnShowLoadingFinished );
            switch(action)
            {
                case Action.Show:
                    UILoading.instance.Show();
                    break;
                case Action.Hide:
                    UILoading.instance.Hide();
                    break;
                    
            }
        }

        void OnShowLoadingFinished()
        {
            // Removed on its first call so the shared loading screen does not move the menu again
            // on its next finish.
            UILoading.instance.RemoveOnFinished( OnShowLoadingFinished );
            if ( nextNode )
                Menu.instance.MoveTo( nextNode );
        }
    }
    
    public class NEMoveTo : NodeEvents {
        public MenuNode nextNode;

        protected override void On_Active ()
        {
            base.On_Active ();

            if(nextNode != null)
                Menu.instance.MoveTo(nextNode);
            else
            {
                Debug.LogError("nextNode is null");
            }
        }
    }
    
    public class NEMoveTo_Internet : NodeEvents {
        public MenuNode yes;
        public MenuNode no;

        protected override void On_Active ()
        {
            base.On_Active ();

            // Only NotReachable counts as offline; a carrier or local network connection goes to
            // yes.
            if ( Application.internetReachability == NetworkReachability.NotReachable )
                Menu.instance.MoveTo( no );
            else
                Menu.instance.MoveTo( yes );
        }
    }
}
