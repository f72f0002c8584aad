/*
 * Persistent player profile kept in PlayerPrefsPlus: gold, the selected tank, owned power-ups and
 * a daily login bonus. One instance survives scene loads, and its Awake migrates old saves, loads
 * gold and selects the stored tank. Most of the data lives in static members that are read and
 * changed from anywhere. Changes to gold and to the selected tank raise static events for UI
 * listeners, and the power-up getters combine flags built into the selected tank prefab with flags
 * bought and stored in prefs.
 */
using UnityEngine;
using Ads;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	public delegate void GoldChanged();
	public static event GoldChanged OnGoldChanged;

	public delegate void SelectedTankChanged();
	public static event SelectedTankChanged OnSelectedTankChanged;

	static Player instance;

	public static Player Instance {
		get {
			// Falls back to a scene search when Awake has not yet registered an instance; this
			// gives null if no Player exists.
			if(instance == null){
				instance = FindObjectOfType<Player>();
			}
			return instance;
		}
		set{
			instance = value;
		}
	}

	static int gold;
	public static int Gold {
		get {
			return gold;
		} 
	}

	public static void MakeGold(int value){
		// A negative amount is refused with a logged error and changes nothing.
		if (value >= 0) {
			gold += value;
			PlayerPrefsPlus.SetInt ("Gold", gold);
			if(OnGoldChanged != null){
				OnGoldChanged();
			}
		} else {
			Debug.LogError("Value can't be negative");
		}
	}

	public static bool SpendGold(int value){
		if (value < 0) {
			Debug.LogError("Value can't be negative");
			return false;
		}
		// Spending more than the balance fails without any change: with gold 50, SpendGold(80)
		// returns false and gold stays 50.
		if (gold-value < 0) {
				Debug.LogError("Value can't be more than gold");
				return false;
		}
		gold -= value;	
		PlayerPrefsPlus.SetInt ("Gold", gold);	
		if (OnGoldChanged != null) {
			OnGoldChanged();
		}
		return true;	
	}

	static GameObject selectedTankPrefab;
	public static GameObject SelectedTankPrefab {
		get {
			return selectedTankPrefab;	
		}
	}
	static string selectedTankId;

	public static string SelectedTankId {
		get {
			return selectedTankId;
		}
	}

	public static bool remove_ads{
		get {
			return PlayerPrefsPlus.GetBool ("remove_ads");	
		}
	}

	public static bool PU_Health {
		get {
			bool val = false;
			
			// True when the selected tank prefab has this power-up built in; otherwise the stored
			// purchase flag decides, and with no tank selected only the flag counts. The other
			// power-up getters follow the same rule.
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_Health;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_Health");
			}
			return val;
		}
	}

	public static bool PU_Speed {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_Speed;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_Speed");
			}
			return val;
		}
	}

	public static bool PU_Fire {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_Fire;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_Fire");
			}
			return val;
		}
	}

	public static bool PU_Reflection {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_Reflection;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_Reflection");
			}
			return val;
		}
	}

	public static bool PU_BouncyBullets {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_BouncyBullets;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_BouncyBullets");
			}
			return val;
		}
	}
	public static bool PU_HeavyBullets {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_HeavyBullets;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_HeavyBullets");
			}
			return val;
		}
	}
	public static bool PU_ClusterBullets {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_ClusterBullets;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_ClusterBullets");
			}
			return val;
		}
	}
	public static bool PU_SniperBullets {
		get {
			bool val = false;
			
			if (selectedTankPrefab != null) {
				val = selectedTankPrefab.GetComponent<TankPowerUps> ().PU_SniperBullets;
			}
			if(!val){			
				val = PlayerPrefsPlus.GetBool ("PU_SniperBullets");
			}
			return val;
		}
	}

	public int levelsCount {
		get;
		set;
	}

	public static int HandlingType {
		get {
			return PlayerPrefsPlus.GetInt("HandlingType", 0);
		}
	}
	
	public static void RemovePU(){
		// Clears stored purchase flags only for power-ups the selected tank does not have built
		// in; nothing is cleared when no tank is selected.
		if (selectedTankPrefab != null) {
			TankPowerUps tpu = selectedTankPrefab.GetComponent<TankPowerUps> ();

			if(!tpu.PU_Health){
				PlayerPrefsPlus.SetBool ("PU_Health", false);
			}
			if(!tpu.PU_Speed){
				PlayerPrefsPlus.SetBool ("PU_Speed", false);
			}
			if(!tpu.PU_Fire){
				PlayerPrefsPlus.SetBool ("PU_Fire", false);
			}
			if(!tpu.PU_Reflection){
				PlayerPrefsPlus.SetBool ("PU_Reflection", false);
			}
			if(!tpu.PU_BouncyBullets){
				PlayerPrefsPlus.SetBool ("PU_BouncyBullets", false);
			}
			if(!tpu.PU_HeavyBullets){
				PlayerPrefsPlus.SetBool ("PU_HeavyBullets", false);
			}
			if(!tpu.PU_ClusterBullets){
				PlayerPrefsPlus.SetBool ("PU_ClusterBullets", false);
			}
			if(!tpu.PU_SniperBullets){
				PlayerPrefsPlus.SetBool ("PU_SniperBullets", false);
			}
		}
	}
	public string currentVersion;

	static GameObject[] tankPrefabs;
	public GameObject[] tanks;
	static List<string> selectedItems = new List<string> ();
	void Awake () {
		// The first Player becomes the instance and is kept across scenes, and any later copy
		// destroys itself.
		if(instance == null || instance == this){
			instance = this;
			DontDestroyOnLoad(gameObject);

			if(remove_ads){
				AdsManager.instance.DisableAds();
			}
			
			// This is read before the migration below, so afterwards the selected tank is read
			// again to pick up the renamed id.
			string seletedTankPref = PlayerPrefsPlus.GetString("SelectedTank", tanks[0].name);
			gold = PlayerPrefsPlus.GetInt("Gold", 100);
			// An empty stored version marks a save without a version. It is migrated only once,
			// because the current version is written right after.
			string version = PlayerPrefsPlus.GetString("Version", string.Empty);

			switch(version){
				case "":
					bool tank_1 = PlayerPrefsPlus.GetBool("tank_1", false);
					bool tank_2 = PlayerPrefsPlus.GetBool("tank_2", false);
					bool tank_3 = PlayerPrefsPlus.GetBool("tank_3", false);
					bool tank_4 = PlayerPrefsPlus.GetBool("tank_4", false);
				
					if(tank_1){
						PlayerPrefsPlus.SetBool("BattleTank", true);
					}
					if(tank_2){
						PlayerPrefsPlus.SetBool("ScoutTank", true);
					}
					if(tank_3){
						PlayerPrefsPlus.SetBool("HeavyTank", true);
					}
					if(tank_4){
						PlayerPrefsPlus.SetBool("Devastator", true);
					}

					if(seletedTankPref == "tank_1"){
						PlayerPrefsPlus.SetString("SelectedTank", "BattleTank");
					}
					if(seletedTankPref == "tank_2"){
						PlayerPrefsPlus.SetString("SelectedTank", "ScoutTank");
					}
					if(seletedTankPref == "tank_3"){
						PlayerPrefsPlus.SetString("SelectedTank", "HeavyTank");
					}
					if(seletedTankPref == "tank_4"){
						PlayerPrefsPlus.SetString("SelectedTank", "Devastator");
					}
					if(gold > 1000){
						// Migrated saves keep at most 1000 gold, so 2500 becomes 1000.
						gold = 1000;	
					}
					PlayerPrefsPlus.SetInt("Gold", gold);
				break;

			}
			PlayerPrefsPlus.SetString("Version", currentVersion);

			// The selection and the static prefab list are built only if one of them is still
			// unset. A saved id with no matching prefab leaves the selection empty.
			if(selectedTankId == null || selectedTankPrefab == null || tankPrefabs == null){
				tankPrefabs = new GameObject[tanks.Length];
				for(int i = 0; i<tanks.Length;i++){
					tankPrefabs[i] = tanks[i];
				}
				string tankPref = PlayerPrefsPlus.GetString("SelectedTank", tanks[0].name);
				SetSelectedTank(tankPref);
			}
			// Raised so listeners show the loaded gold.
			if(OnGoldChanged != null){
				OnGoldChanged();
			}
		}else{
			Destroy (gameObject);
		}
	}

	public static int dailyBonus{
		get{
			int currentBonus = PlayerPrefsPlus.GetInt ("Bonus", 1);
			int currentDay = PlayerPrefsPlus.GetInt ("Day", 1);
			int currentMonth = PlayerPrefsPlus.GetInt ("Month", 1);
			int currentYear = PlayerPrefsPlus.GetInt ("Year", 1);
			
			System.DateTime prefDate = new System.DateTime (currentYear, currentMonth, currentDay);
			prefDate = prefDate.AddDays(1);
			// Compares the day after the stored claim date with today. If today is later than that
			// day the streak resets to 1, if it is that day the streak grows by one, and on the
			// claim day or earlier the result is 0. Example: bonus 3 claimed yesterday gives 4,
			// claimed today gives 0, claimed three days ago gives 1. With no stored date the
			// defaults give the first day of year 1, so the first result is 1.
			int daysCome = System.DateTime.Compare (prefDate, System.DateTime.Now.Date);
			if (daysCome < 0) {
				currentBonus = 1;
			} else if (daysCome == 0) {
				currentBonus++;
			} else {
				currentBonus = 0;
			}

			return currentBonus;
		}
	}
	public static void GetDailyBonus(){
		int currentBonus = dailyBonus;
		// The uncapped streak and today's date are stored, but the payout caps the streak at 5, so
		// it pays 20 to 100 gold. A streak of 7 pays 100, and a repeat claim on the same day
		// stores and pays 0.
		PlayerPrefsPlus.SetInt ("Bonus", currentBonus);
		System.DateTime dt = System.DateTime.Now;
		PlayerPrefsPlus.SetInt ("Day", dt.Day);
		PlayerPrefsPlus.SetInt ("Month", dt.Month);
		PlayerPrefsPlus.SetInt ("Year", dt.Year);

		if (currentBonus > 5) {
			currentBonus = 5;
		}

		MakeGold (currentBonus * 20);

	}

	public static void SetSelectedTank(string id){
		// Linear search by prefab name that needs the list built in Awake. An unknown id changes
		// nothing and raises no event.
		for(int i = 0; i<tankPrefabs.Length; i++){
			if(tankPrefabs[i].name == id){
				selectedTankPrefab = tankPrefabs[i];
				selectedTankId = id;
				PlayerPrefsPlus.SetString("SelectedTank", id);
				if(OnSelectedTankChanged != null){
					OnSelectedTankChanged();
				}
				break;
			}
		}
	}

	public static bool GetItemStatusFromId(string id){

		bool status = false;
		switch (id) {
			case "PU_Health":
				status = PU_Health;
				break;
			case "PU_Speed":
				status = PU_Speed;
				break;
			case "PU_Fire":
				status = PU_Fire;
				break;
			case "PU_Reflection":
				status = PU_Reflection;
				break;
			case "PU_BouncyBullets":
				status = PU_BouncyBullets;
				break;
			case "PU_HeavyBullets":
				status = PU_HeavyBullets;
				break;
			case "PU_ClusterBullets":
				status = PU_ClusterBullets;
				break;
			case "PU_SniperBullets":
				status = PU_SniperBullets;
				break;
			case "remove_ads":
				status = remove_ads;
				break;
			default:
				// Ids other than the power-ups and remove_ads, such as tank names, read their
				// stored bool directly.
				status = PlayerPrefsPlus.GetBool(id);
				break;
			}
		return status;
	}
}
