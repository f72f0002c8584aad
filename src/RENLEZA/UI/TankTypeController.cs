/*
 * Tracks one chosen tank type and relays that tank's data updates through its own event, so
 * listeners need not resubscribe when the type changes.
 */
using UnityEngine;
using RENLEZA;

namespace RENLEZA.UI {
    public class TankTypeController : MonoBehaviour
    {
        public TankType tankType { get; private set; }
        public TankData tankData { get; private set; }

        public delegate void tankTypeChanged();
        public event tankTypeChanged OnTankTypeChanged;
        
        public delegate void tankDataUpdated();
        public event tankDataUpdated OnTankDataUpdated;

        public void SetTankType( TankType newTankType )
        {
            if(tankData != null)
            {
                // Unhooks the previous tank first so its updates stop being relayed.
                tankData.OnTankDataUpdated -= tankData_OnTankDataUpdated;
            }

            tankType = newTankType;
            tankData = TankDataManager.instance.GetTankData(tankType);
            // Needs a TankData for the type in the manager's list.
            tankData.OnTankDataUpdated += tankData_OnTankDataUpdated;

            // Fires after the new data is hooked, so listeners can already read tankData.
            if(OnTankTypeChanged != null)
            {
                OnTankTypeChanged();
            }
        }

        void OnDestroy()
        {
            if(tankData != null)
            {
                tankData.OnTankDataUpdated -= tankData_OnTankDataUpdated;
            }
        }

        void tankData_OnTankDataUpdated ()
        {
            if(OnTankDataUpdated != null)
            {
                OnTankDataUpdated();
            }
        }
    }
}
