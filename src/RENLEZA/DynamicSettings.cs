/*
 * Keeps one settings component that measures frames per second and toggles a dynamic-light flag
 * from it, creating its own GameObject when none is in the scene. About every five seconds Update
 * clears the flag below 30 fps and sets it above 40, leaving it unchanged in between.
 */
using UnityEngine;
using RENLEZA.Game;

namespace RENLEZA {
	public class DynamicSettings : MonoBehaviour {

		private static DynamicSettings _instance;

		private int _fps;
		private int frames = 0;

		public float dTime = 0;
		public float fdTime = 0;
		
		private float currentTime;

		private float settingsTime = 5f;
		private float settingsTimer;

		public bool isEditor = false;

		private bool dynamicLightEnabled = false;


		#region Properties 

		public static DynamicSettings instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<DynamicSettings>();
					
					if (_instance == null) {
						GameObject ds = new GameObject ("DynamicSettings");
						_instance = ds.AddComponent<DynamicSettings> ();
					}
				}
				
				return _instance;
			}
		}
		
		public int fps {
			get {
				return _fps;
			}
		}

		public bool DynamicLightEnabled {
			get {
				return dynamicLightEnabled;				
			} 
		}
		
		#endregion

		void Awake () {
			// Only the first instance keeps the role; later copies remove just this component, not
			// their GameObject.
			if (_instance == null || _instance == this) {
				 _instance = this;	
				isEditor = Application.isEditor;
			}
			else {
				Destroy (this);
			}
		}
		
		void Start () {
			currentTime = Time.time;
			dynamicLightEnabled = true;
		}

		void Update () {
			dTime = Time.deltaTime;
			CalcFPS ();
			if (settingsTimer > settingsTime) {
				if (_fps < 30) {
					if (dynamicLightEnabled)
						dynamicLightEnabled = false;
				} else if (_fps > 40) {
					if (!dynamicLightEnabled) {
						dynamicLightEnabled = true;						
					}
				}				
				settingsTimer = 0;
			} else {
				settingsTimer += Time.deltaTime;
			}
		}

		void FixedUpdate () {
			fdTime = Time.fixedDeltaTime;
		}

		void CalcFPS () {
			frames++;
			// Once more than a second has passed, fps becomes the number of frames counted since
			// the last reset, so 45 frames gives 45.
			if (Time.time > currentTime + 1) {
				currentTime = Time.time;
				_fps = frames;
				frames = 0;
			}
		}

	}
}
