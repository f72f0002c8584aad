/*
 * Shows a button as enabled or disabled: the sprite gets full or half alpha, and the collider is
 * switched on or off to allow or block clicks.
 */
using UnityEngine;

public class NGUIButtonSwitch : ObjectSwitch
{
	UISprite Sprite;
	protected static float AlphaEnabled = 1.0f;
	protected static float AlphaDisabled = 0.5f;
	
	protected override void SetObjectEnabledImpl(bool setEnabled)
	{
		if (Sprite) Sprite.alpha = (setEnabled ? AlphaEnabled : AlphaDisabled);
		if (collider) collider.enabled = setEnabled;
	}
	
	protected override void Awake()
	{
		base.Awake();
		Sprite = GetComponent<UISprite>();
	}
}
