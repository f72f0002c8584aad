using UnityEngine;
using RENLEZA.Game;
using RENLEZA.UI;

namespace RENLEZA {
	public class LevelController : MonoBehaviour {

		private static LevelController _instance;
		private bool _gameOverOnce = false;

		#region Properties
		
		public static LevelController Instance { 
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<LevelController>();
				}
				return _instance;
			}								
		}
		
		#endregion
		
		/// <summary>
		/// NetLevelSetup.Instance and GameMenu.GameInstance must already exist here. Only the kept
		/// instance subscribes, so each event is forwarded once.
		/// </summary>
		void Awake () {
			if (_instance == null || _instance == this) {
				 _instance = this;				
				NetLevelSetup.Instance.OnGameReady += StartGame;
				GameMenu.GameInstance.OnShownPause += PauseGame;
				GameMenu.GameInstance.OnShownGameGUI += ResumeGame;
			}
			else {
				Destroy (this);
			}
		}

		/// <summary>
		/// Each event is raised only when it has subscribers.
		/// </summary>
		void StartGame () {
			if (OnGameStarted != null) {
				OnGameStarted ();
			}				
		}

		void PauseGame () {
			if (OnGamePaused != null) {
				OnGamePaused ();
			}

		}

		void ResumeGame () {
			if (OnGameResumed != null) {
				OnGameResumed ();
			}
		}




		public delegate void gameStarted ();
		
		public event gameStarted OnGameStarted;

		public delegate void gamePaused ();

		public event gamePaused OnGamePaused;

		public delegate void gameResumed ();

		public event gameResumed OnGameResumed;
	}
}
