/*
 * Holds one tank type's display data, per-level stats and saved upgrade level, keyed in player
 * prefs by the type name plus "_level". A level of 0 means locked; the tank unlocks itself when it
 * needs no level or when campaign stats for its required level are above zero, checked on Awake
 * and on each stats update. Every level change is saved and raised through OnTankDataUpdated.
 */
using UnityEngine;

namespace RENLEZA
{
    public enum TankType
    {
        BattleTank,
        ScoutTank,
        HeavyTank,
        Devastator
    }

    public class TankData : MonoBehaviour
    {
        public delegate void TankDataUpdated();
        public event TankDataUpdated OnTankDataUpdated;

        const string LEVEL = "_level";

        public TankType tankType;
        public string tankName;
        public Texture2D tankIcon;
        public GameObject tankPrefabTeam1;
        public GameObject tankPrefabTeam2;
        public int level { get; private set; }
        public int reqLevel;

        public TankLevelStats[] levelStats;

        public TankLevelStats currentStats
        {
            get
            {
                // An out-of-range level is clamped by Upgrade to the last index before the lookup;
                // with 3 stats and level 5, level becomes 2.
                if(level >= levelStats.Length)
                {
                    Upgrade();
                }
                return levelStats[level];
            }
        }

        void Awake()
        {
            level = PlayerPrefs.GetInt(tankType.ToString() + LEVEL, 0);

            if(level == 0) {
                CheckUnlock();
            }
            
            LevelStats.OnLevelStatsUpdated += LevelStats_OnLevelStatsUpdated;
        }

        void LevelStats_OnLevelStatsUpdated ()
        {
            if(level == 0)
            {
                CheckUnlock();
            }
        }

        void Start()
        {
            if(OnTankDataUpdated != null)
            {
                OnTankDataUpdated();
            }
        }

        public void CheckUnlock()
        {
            if(reqLevel == 0 || LevelStats.GetLevelStats(1, reqLevel, LevelStats.LevelType.Campaign) > 0 )
            {
                Upgrade();
            }
        }

        public void Upgrade()
        {
            // Steps up one level but never past the last stats index; with 4 entries, level 3
            // stays 3.
            if( level < levelStats.Length - 1 )
            {
                level ++;
            }
            else
            {
                level = levelStats.Length - 1;
            }
            
            PlayerPrefsPlus.SetInt(tankType.ToString() + LEVEL, level);



            if(OnTankDataUpdated != null)
            {
                OnTankDataUpdated();
            }
        }
        
        void OnDestroy()
        {
            LevelStats.OnLevelStatsUpdated -= LevelStats_OnLevelStatsUpdated;
        }

    }
}
