/*
 * Drives one tank entry in a shop carousel: when the centering widget centers on this entry, it
 * spawns the entry's display prefab and moves the menu to the tank's node. It also shows the
 * locked or unlocked widget from the tank's data, refreshing on start and on each data update.
 */
using UnityEngine;
using RENLEZA;
using RENLEZA.UI;

namespace RENLEZA.Shop
{
    public class TankShopItem : MonoBehaviour
    {
        public TankType tankType;
    
        public GameObject shopTankPrefab;
        public TankSpawner tankSpawner;
        public UICenterOnChild centerOnChild;

        public GameObject lockedWidget;
        public GameObject unlockedWidget;

        public UILabel requiredLevelLabel;

        public MenuNode tankNode;

        TankData tankData;

        public bool centerOnStart;

        /// <summary>
        /// Tracks whether this entry is the centered one, so repeated center events on it spawn
        /// only once.
        /// </summary>
        bool isCentered;

        public GameObject[] stars;

        void Awake()
        {
            centerOnChild.onCenter += CenterOnChild_OnCenter;



            tankData = TankDataManager.instance.GetTankData(tankType);
            tankData.OnTankDataUpdated += tankData_OnTankDataUpdated;
        }

        void tankData_OnTankDataUpdated ()
        {
            CheckLocked();
        }

        void CheckLocked()
        {
            // Level 0 means the tank is still locked; the label then shows the level it needs.
            if(tankData.level == 0) {
                lockedWidget.SetActive(true);
                unlockedWidget.SetActive(false);
                requiredLevelLabel.text = tankData.reqLevel.ToString();
            }else {
                lockedWidget.SetActive(false);
                unlockedWidget.SetActive(true);
            }
        }

        void Start()
        {
            if(centerOnStart)
            {
                centerOnChild.CenterOn(transform);
            }

            CheckLocked();
        }
        
        void CenterOnChild_OnCenter(GameObject selectedTank)
        {
            if(selectedTank == gameObject)
            {
                if(!isCentered)
                {
                    isCentered = true;
                    tankSpawner.Spawn( shopTankPrefab );
                    Menu.Instance.MoveTo(tankNode);
                }
            }
            else
            {
                // Reset when another entry is centered, so coming back to this one spawns again.
                isCentered = false;
            }
        }

        void OnDestroy()
        {

            centerOnChild.onCenter -= CenterOnChild_OnCenter;
            tankData.OnTankDataUpdated -= tankData_OnTankDataUpdated;
        }
    }
}
