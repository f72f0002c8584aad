/*
 * Plays the click sound through SoundPlayer each time its button is clicked.
 */
using UnityEngine;

public sealed class NGUIButtonClickSound : EventDelegateAutocreator
{
    public override void Action()
    {
        SoundPlayer.Instance.PlayClick();
    }
}
