/*
 * When its node becomes current, it moves to the ads feature node and clears a stored flag, which
 * defaults to true. Later visits then skip the move.
 */
using UnityEngine;

public class ShowAdsFeature : NodeEvents {

	const string ADS_FEATURE_SHOW = "AdsFeatureShow";

	public MenuNode adsFeatureNode;

	protected override void OnCurrent_A ()
	{
		base.OnCurrent_A ();
		bool show = PlayerPrefsPlus.GetBool(ADS_FEATURE_SHOW, true);

		if (show && Menu.Instance) {
			Menu.Instance.MoveTo(adsFeatureNode);
			PlayerPrefsPlus.SetBool(ADS_FEATURE_SHOW, false);
			show = false;
		}
	}
}
