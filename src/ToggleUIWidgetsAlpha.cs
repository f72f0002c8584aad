using UnityEngine;

/// <summary>
/// Fades the listed UI widgets instead of hiding them. Enabled sets EnabledAlpha, and disabled sets
/// DisabledAlpha, which is 0.5 by default.
/// </summary>
public class ToggleUIWidgetsAlpha : ToggleComponents<UIWidget>
{
	[Range(0, 1)]
	public float EnabledAlpha = 1.0f;

	[Range(0, 1)]
	public float DisabledAlpha = 0.5f;

	protected override void ToggleImpl(bool value)
	{
		foreach (UIWidget widget in Components)
		{
			widget.alpha = value ? EnabledAlpha : DisabledAlpha;
		}
	}
}
