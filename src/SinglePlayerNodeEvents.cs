/*
 * Marks the next game as single player when its node activates.
 */
using UnityEngine;

public class SinglePlayerNodeEvents : NodeEvents
{
	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();

		LevelLoadingController.Instance.GameType = GameType.SinglePlayer;
	}
}
