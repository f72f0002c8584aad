/*
 * Turns the menu's back handling and back button on or off.
 */
using UnityEngine;

public class ToggleBackButton : NodeEventsToggle
{
	protected override void ToggleImpl(bool flag)
	{
		Menu.Instance.EnableBack(flag);
	}
}
