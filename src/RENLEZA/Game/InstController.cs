/*
 * Spawns tank player objects at per-team start transforms, taking the team's prefab from the tank
 * data for the given tank type. With network set, it creates the object through Photon by prefab
 * name in group 0; otherwise it instantiates locally.
 */
using UnityEngine;
using RENLEZA.Game;

namespace RENLEZA.Game {
	public class InstController : MonoBehaviour {

		private static InstController _instance;

		public Transform[] team1StartPos;
		public Transform[] team2StartPos;

		#region Properties

		public static InstController instance { 
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<InstController>();
				}
				return _instance;
			}								
		}
		
		#endregion		
		
		
		#region Monobehaviour Methods

		void Awake () {
			if (_instance == null || _instance == this) {
				_instance = this;	
			}
			else {
				Destroy (this);
			}
		}

		/// <summary>
		/// Returns null for a team that is neither Team1 nor Team2; startPos has to be a valid
		/// index into that team's array.
		/// </summary>
		private Transform GetStartPosTform (Team team, int startPos) {
			Transform tform = null;
			if (team == Team.Team1) {
				tform = team1StartPos [startPos];
			} else if (team == Team.Team2) {
				tform = team2StartPos [startPos];
			}
			return tform;
		}
		
		#endregion		
	
	
		#region Methods

		public GameObject InstantiatePlayer (TankType tankType, Team team, int startPosIndex, bool network = false) {
			Transform startPosTform = GetStartPosTform (team, startPosIndex);
			TankData td = TankDataManager.instance.GetTankData (tankType);
			// Any team other than Team2 gets the Team1 prefab.
			GameObject inst = team == Team.Team2 ? td.tankPrefabTeam2 : td.tankPrefabTeam1;
			GameObject player = network ? PhotonNetwork.Instantiate (inst.name, startPosTform.position, startPosTform.rotation, 0)
				: (GameObject)Instantiate (inst, startPosTform.position, startPosTform.rotation);
			return player;
		}
		#endregion
		
	}
}
