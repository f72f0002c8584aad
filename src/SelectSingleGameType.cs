using UnityEngine;

public class SelectSingleGameType : EventDelegateAutocreator 
{
	public SingleGameType Select;

	public override void Action()
	{
		base.Action();
		// Only records the choice for the next start.
		LevelLoadingController.Instance.SingleGameType = Select;
	}
}
