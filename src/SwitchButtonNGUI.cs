/// <summary>
/// Shows a switch's on or off state through the sprite's alpha and the collider.
/// </summary>
public class SwitchButtonNGUI : ObjectSwitch {
	private UISprite Sprite;
	protected static float AlphaEnabled = 1f;
	protected static float AlphaDisabled = 0.5f;
	/// <summary>
	/// Off means half alpha and a disabled collider; a missing sprite or collider is skipped.
	/// </summary>
	protected override void SetObjectEnabledImpl(bool setEnabled) {
		if (Sprite) {
			Sprite.alpha = setEnabled ? AlphaEnabled : AlphaDisabled;
		}
		if (collider) {
			collider.enabled = setEnabled;
		}
	}
	protected override void Awake() {
		base.Awake();
		Sprite = GetComponent<UISprite>();
	}
}
