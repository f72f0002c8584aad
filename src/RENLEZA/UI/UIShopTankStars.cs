/*
 * Shows a tank's level as a row of star objects, driven by a TankTypeController's events: a type
 * change picks up that tank's data and redraws, and a data update redraws from the data already
 * held.
 */
using UnityEngine;
using RENLEZA.UI;

namespace RENLEZA.UI
{
    public class UIShopTankStars : MonoBehaviour
    {

        public TankTypeController ttc;
        TankData tankData;

        public GameObject[] stars;

        // Use this for initialization
        void Awake()
        {
            ttc.OnTankTypeChanged += ttc_OnTankTypeChanged;
            ttc.OnTankDataUpdated += ttc_OnTankDataUpdated;
        }

        void ttc_OnTankDataUpdated()
        {
            UpdateUI();
        }

        void ttc_OnTankTypeChanged()
        {
            tankData = ttc.tankData;
            UpdateUI();
        }

        void UpdateUI()
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Stars whose index is below the level are shown, so level 2 lights stars 0 and 1,
                // and a level at or past the array length lights all of them.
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
            ttc.OnTankTypeChanged -= ttc_OnTankTypeChanged;
            ttc.OnTankDataUpdated -= ttc_OnTankDataUpdated;
        }
    }
}
