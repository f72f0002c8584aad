/*
 * Turns each listed ObjectSwitch on or off through SetObjectEnabled.
 */
using UnityEngine;

public sealed class ToggleObjectSwitches : ToggleComponents<ObjectSwitch>
{
	protected sealed override void ToggleImpl(bool value)
	{
		foreach (ObjectSwitch objSwitch in Components)
		{
			objSwitch.SetObjectEnabled(value);
		}
	}
}
