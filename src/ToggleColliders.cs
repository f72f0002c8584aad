/*
 * Enables or disables each collider in Components together.
 */
using UnityEngine;

public class ToggleColliders : ToggleComponents<Collider>
{
	protected override void ToggleImpl(bool value)
	{
		foreach(Collider collider in Components)
		{
			collider.enabled = value;
		}
	}
}
