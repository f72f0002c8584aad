/*
 * When clicked, calls MoveBack on the menu singleton.
 */
using UnityEngine;

public class MoveBack : EventDelegateAutocreator
{
    public override void Action()
    {
        base.Action();
        Menu.Instance.MoveBack();
    }
}
