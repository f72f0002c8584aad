/*
 * Finds the BloomOptimized effect on the same GameObject and switches it off on Awake, alongside a
 * lazily found scene instance and a lazily cached DynamicSettings reference.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace RENLEZA.Game {
	public class BloomController : MonoBehaviour {
		
		private static BloomController _instance;

		public float maxIntensity;
		public float minIntensity;
		public float speed;
		
		UnityStandardAssets.ImageEffects.BloomOptimized bloom;
		private float targetIntensity;
		
		private DynamicSettings _ds;

		#region Properties

		public static BloomController instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<BloomController> ();
				}
				return _instance;
			}
			
		}

		private DynamicSettings ds {
			get {
				if (_ds == null) {
					_ds = DynamicSettings.instance;
				}
				return _ds;
			}			
		}

		#endregion

		void Awake () {
			// GetComponent returns null when no BloomOptimized is attached, and the next line
			// would then throw.
			bloom = GetComponent<BloomOptimized> ();
			bloom.enabled = false;
		}


		public void Play (float intensity) {
		}

	}
}
