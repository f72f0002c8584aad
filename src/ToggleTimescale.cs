/*
 * Pauses scaled game time at 0 or resumes it at 1.
 */
using UnityEngine;

public class ToggleTimescale : NodeEventsToggle 
{
	protected override void ToggleImpl(bool value)
	{
		Time.timeScale = value ? 1 : 0;
	}
}
