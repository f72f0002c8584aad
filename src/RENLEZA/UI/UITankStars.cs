/*
 * Shows the level of one fixed tank type as active star objects, fetching that type's data from
 * TankDataManager once in Awake and redrawing on each enable and whenever that data reports an
 * update.
 */
using UnityEngine;
using RENLEZA.UI;

namespace RENLEZA.UI
{
    public class UITankStars : MonoBehaviour
    {
        public TankType tankType;
        TankData tankData;

        public GameObject[] stars;

        // Use this for initialization
        void Awake()
        {
            tankData = TankDataManager.instance.GetTankData(tankType);
            tankData.OnTankDataUpdated += tankData_OnTankDataUpdated;
        }

        void OnEnable()
        {
            UpdateUI();
        }



        void tankData_OnTankDataUpdated()
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            for (int i = 0; i < stars.Length; i++)
            {
                if( i < tankData.level)
                {
                    stars[i].SetActive(true);
                }
                else
                {
                    stars[i].SetActive(false);
                }
            }
        }

        void OnDestroy()
        {
            // Unsubscribes from the same data object taken in Awake, so that object no longer
            // calls this destroyed component.
            tankData.OnTankDataUpdated -= tankData_OnTankDataUpdated;
        }
    }
}
