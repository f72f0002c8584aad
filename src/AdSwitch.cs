/*
 * Runs one ad action when its menu node settles into the state picked in the inspector. Subclasses
 * supply the action by overriding MakeAction, which does nothing here.
 */
using UnityEngine;

public class AdSwitch : NodeEvents 
{
	public string adId;
	public int adLevel;
	public enum State
	{
		Active,
		Inactive,
		ChildActive
	}
	public State state;

	protected virtual void MakeAction()
	{
		
	}
	
	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();

		if (state == State.Active)
			MakeAction();
	}
	
	protected override void OnCurrent_I()
	{
		base.OnCurrent_I();

		if (state == State.Inactive)
			MakeAction();
	}



	protected override void OnCurrent_CA()
	{
		base.OnCurrent_CA();

		if (state == State.ChildActive)
			MakeAction();
	}
}
