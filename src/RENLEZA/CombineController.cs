/*
 * Counts registered combiners and ready reports, and raises OnAllCombinersReady once, the first
 * time the number of reports equals the number registered. Each AddCombiner call has to come
 * before the reports, because the comparison runs on every report.
 */
using UnityEngine;
using RENLEZA.Game;

namespace RENLEZA {
	public class CombineController : MonoBehaviour {
		
		private static CombineController _instance;
		public delegate void allCombinersReady ();
		public event allCombinersReady OnAllCombinersReady;

		private int combinersCount = 0;
		private int combinersReady = 0;
		private bool mainCombinersReady = false;
		
		
		#region Properties

		public static CombineController instance { 
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<CombineController>();
				}
				return _instance;
			}								
		}
		
		#endregion			
		
		#region Methods

		public void AddCombiner () {
			combinersCount++;
		}
		
		public void CombinerReady () {
			combinersReady++;
			// With three combiners added, the third CombinerReady call makes 3 equal 3 and fires
			// the event.
			if (combinersReady == combinersCount) {
				if (!mainCombinersReady) {
					mainCombinersReady = true;
					if (OnAllCombinersReady != null) {
						OnAllCombinersReady ();
					}
				}
			}
		}
		
		#endregion
		
		
	}
}
