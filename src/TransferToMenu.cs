/*
 * When clicked, moves the menu singleton to the node set in NextNode.
 */
using UnityEngine;

public class TransferToMenu : EventDelegateAutocreator
{
    [SerializeField] public MenuNode NextNode;

    public override void Action()
    {
        base.Action();
        Menu.Instance.MoveTo(NextNode);
    }
}
