/*
 * Exposes the running platform through a scene singleton that is found lazily on first access.
 */
using UnityEngine;

namespace RENLEZA
{
    public enum Platforms
    {
        GP
    }

    public class AppSettings : MonoBehaviour
    {
        private static AppSettings _instance;
        public static AppSettings instance
        {
            get
            {
                if(_instance == null)
                {
                    // Found once and cached; returns null while no AppSettings is in the scene.
                    _instance = FindObjectOfType<AppSettings> ();
                }
                
                return _instance;
            }
        }
        
        [SerializeField]
        Platforms _currentPlatform;
        public Platforms currentPlatform
        {
            get{return _currentPlatform;}
        }

        void Awake () {
            // Overrides the serialized value, so the inspector setting has no effect after Awake.
            _currentPlatform = Platforms.GP;
        }
    }
}
