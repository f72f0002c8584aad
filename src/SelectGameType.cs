/*
 * When clicked, stores the chosen game type on LevelLoadingController.
 */
using UnityEngine;

public class SelectGameType : EventDelegateAutocreator 
{
	public GameType Select;

	public override void Action()
	{
		base.Action();
		LevelLoadingController.Instance.GameType = Select;
	}
}
