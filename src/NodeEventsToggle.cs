/*
 * Maps each node state to an inspector choice. Enable calls ToggleImpl(true), Disable calls
 * ToggleImpl(false), and Ignore leaves things as they are.
 */
using UnityEngine;

public abstract class NodeEventsToggle : NodeEvents
{
	public ToggleAction OnActive;
	public ToggleAction OnChildActive;
	public ToggleAction OnInactive;


	/// <summary>
	/// These overrides are sealed, so subclasses change behavior only through ToggleImpl.
	/// </summary>
	protected sealed override void OnCurrent_A()
	{
		ToggleSwitch(OnActive);
	}


	protected sealed override void OnCurrent_CA()
	{
		ToggleSwitch(OnChildActive);
	}


	protected sealed override void OnCurrent_I()
	{
		ToggleSwitch(OnInactive);
	}

    private void ToggleSwitch(ToggleAction action)
	{
		switch (action)
		{
			case ToggleAction.Ignore:
					break;
			case ToggleAction.Enable:
					ToggleImpl(true);
					break;
			case ToggleAction.Disable:
					ToggleImpl(false);
					break;
		}
	}

	protected abstract void ToggleImpl(bool value);
}
