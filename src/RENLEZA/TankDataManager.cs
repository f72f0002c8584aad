/*
 * Scene singleton that owns the list of tank data and the currently selected tank. Lookups scan
 * the list in order and take the first entry with a matching type.
 */
using UnityEngine;

namespace RENLEZA
{
    public class TankDataManager : MonoBehaviour
    {
        private static TankDataManager _instance;
        public static TankDataManager instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<TankDataManager> ();
                }
                
                return _instance;
            }
        }

        public TankData[] tanksData;

        private TankData _selectedTank;
        public TankData selectedTank
        {
            get
            {
                if(_selectedTank == null)
                {
                    // With nothing selected yet, the first listed tank is chosen; this needs at
                    // least one entry in tanksData.
                    SelectTank(tanksData[0].tankType);
                }

                return _selectedTank;
            }
        }

        void Awake()
        {

        }

        public void SelectTank( TankType tankType )
        {
            for(int i=0;i<tanksData.Length;i++)
            {
                // If no entry matches, the previous selection is kept unchanged.
                if(tanksData[i].tankType == tankType)
                {
                    _selectedTank = tanksData[i];
                    break;
                }
            }
        }

        public TankData GetTankData(TankType tankType)
        {
            TankData result = null;

            for(int i=0;i<tanksData.Length;i++)
            {
                if(tanksData[i].tankType == tankType)
                {
                    result = tanksData[i];
                    break;
                }
            }

            // Null when no entry has the type.
            return result;
        }
    }
}
