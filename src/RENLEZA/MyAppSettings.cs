/*
 * Exposes the scene's MyAppSettings component as a lazily found shared instance; Awake sets its
 * platform to GP, replacing the serialized value.
 */
using UnityEngine;

namespace RENLEZA
{
    public class MyAppSettings : MonoBehaviour
    {
        private static MyAppSettings _instance;

        [SerializeField]
        private Platforms _currentPlatform;

        public static MyAppSettings instance
        {
            get
            {
                if (_instance == null)
                {
                    // Stays null when none exists in the scene, so the search repeats on later
                    // calls.
                    _instance = FindObjectOfType<MyAppSettings>();
                }
                return _instance;
            }
        }

        public Platforms currentPlatform {
            get {
                return _currentPlatform;
            }
        }

        private void Awake()
        {
            _currentPlatform = Platforms.GP;
        }
    }
}
