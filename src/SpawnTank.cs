/*
 * Delayed spawner. Spawn hands over a tank, and after a random delay between minSpawnDelay and
 * maxSpawnDelay the tank and the particle are activated. The particle is then attached to the tank
 * and the spawner removes itself.
 */
using UnityEngine;
using RENLEZA;

public class SpawnTank : MonoBehaviour {

	public float minSpawnDelay;
	public float maxSpawnDelay;
	float spawnDelay;
	float spawnTimer;

	public GameObject particle;

	GameObject tank;

	bool spawn;
	DynamicSettings ds;

	// Use this for initialization
	void Start () {
		spawnDelay = Random.Range (minSpawnDelay, maxSpawnDelay);
		ds = DynamicSettings.instance;
	}
	
	// Update is called once per frame
	void Update () {
		if (spawn) {
			if(spawnTimer >= spawnDelay){
				tank.SetActive(true);
				particle.SetActive(true);
				particle.transform.parent = tank.transform;
				Destroy(gameObject);
			}else{
				// Counting starts only after Spawn is called.
				spawnTimer += ds.dTime;
			}
		}
	}

	public void Spawn (GameObject target) {
		tank = target;
		spawn = true;
	}
}
