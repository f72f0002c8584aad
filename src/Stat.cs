/*
 * Fills a stat label, putting statPrefix and a space before the value when the prefix is set, and
 * shows or hides the star.
 */
using UnityEngine;

public class Stat : MonoBehaviour {

	public UILabel statLabel;
	public UISprite star;
	public string statPrefix;

	public void SetStat(string statValue, bool showStar){
		if(!string.IsNullOrEmpty(statPrefix)){
			statLabel.text = statPrefix + " " + statValue;
		}else{
			statLabel.text = statValue;
		}
		star.gameObject.SetActive (showStar);
	}
}
