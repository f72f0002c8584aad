/*
 * Relays game flow. On Awake it subscribes to setup and menu events and re-raises them as its own
 * started, paused, resumed and game-over events. Once setup reports the local player, it hooks
 * each team provider's all-targets-destroyed event to a win or a loss. Game over is raised at most
 * once per controller.
 */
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
		
		void Awake () {
			if (_instance == null || _instance == this) {
				 _instance = this;				
				// Only the kept instance subscribes, so a duplicate never relays the same events
				// twice.
				NetLevelSetup.Instance.OnGameReady += StartGame;
				NetLevelSetup.Instance.OnInitCompleted += NetLevelSetup_OnInitCompleted;
				GameMenu.GameInstance.OnShownPause += PauseGame;
				GameMenu.GameInstance.OnShownGameGUI += ResumeGame;
			}
			else {
				Destroy (this);
			}
		}

		/// <summary>
		/// The player's side wins when its provider has no targets left, and loses when another
		/// side's provider has none.
		/// </summary>
		void NetLevelSetup_OnInitCompleted (GameObject player) {
			// Without a player there is no team to compare, so no win or loss handlers are
			// attached.
			if (player == null) {
				return;
			}
			Team team = player.GetComponent<Target> ().Team;
			foreach (TargetManager.TeamSettings settings in TargetManager.Instance.Settings) {
				if (settings.Team == team) {
					settings.Provider.OnAllTargetsDestroyed += Win;
				}
				else {
					settings.Provider.OnAllTargetsDestroyed += Lose;
				}
			}
		}

		void Win () {
			GameOver (true);
		}

		void Lose () {
			GameOver (false);
		}

		void GameOver (bool isWin) {
			// The flag stops a later Win or Lose from raising OnGameOver again, for example when
			// both sides run out of targets.
			if (!_gameOverOnce) {
				_gameOverOnce = true;
				if (OnGameOver != null) {
					OnGameOver (isWin);
				}
			}
		}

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

		public delegate void gameOver (bool isWin);

		public event gameOver OnGameOver;
	}
}
