/*
 * When clicked, starts the game through LevelLoadingController.
 */
using UnityEngine;

public class PlayButton : EventDelegateAutocreator
{
	public override void Action()
	{
		base.Action();
		LevelLoadingController.Instance.StartGame();
	}
}
