/*
 * Activates or deactivates the listed game objects through CollectionTools.
 */
using UnityEngine;

[RequireComponent( typeof(MenuNode) )]
public class ToggleContent : NodeEventsToggle
{
	public GameObject[] Content;

	protected override void ToggleImpl(bool value)
	{
		CollectionTools.SetActive(Content, value);
	}
}
