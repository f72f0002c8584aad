/*
 * Base for toggles that act on an inspector-set array of components.
 */
using UnityEngine;

public abstract class ToggleComponents<T> : NodeEventsToggle where T:Component
{
	public T[] Components;
}
