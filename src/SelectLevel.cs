/*
 * When clicked, sets the next single-player level to the current level (Same) or to one past it
 * (Next).
 */
using UnityEngine;

public class SelectLevel : EventDelegateAutocreator 
{
	public enum Option
	{
		Next,
		Same
	}

	public Option Select;

	public override void Action()
	{
		int level = Select == Option.Next ? 1 : 0;
		LevelLoadingController.NextSingleLevel = LevelLoadingController.CurrentSingleLevel + level;
	}
}
