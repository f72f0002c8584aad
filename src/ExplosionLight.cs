/*
 * Flashes a light. Light starts a ramp that raises intensity by timeMult per second until it
 * passes intensityMax, and Update then lowers it back toward zero; when dynamic lighting is off
 * the light is just disabled.
 */
using UnityEngine;
using RENLEZA;

public class ExplosionLight : MonoBehaviour {

	public float intensityMax;
	public float timeMult;

	Light expLight;

	public bool lightOnAwake;
	
	bool increase;
	DynamicSettings ds;

	// Use this for initialization
	void Start () {
		ds = DynamicSettings.instance;
		expLight = light;
		if (lightOnAwake) {
			Light ();	
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (increase) {
			expLight.intensity += ds.dTime*timeMult;
			if(expLight.intensity > intensityMax){
				increase = false;
			}
		} else {
			if (expLight.intensity > 0) {
				expLight.intensity -= ds.dTime*timeMult;
			}
		}
	}

	public void Light(){
		if (ds.DynamicLightEnabled) {
			if(!expLight.enabled){
				expLight.enabled = true;	
			}
			increase = true;	
		} else {
			expLight.enabled = false;
		}
	}
}
