/*
 * When clicked, moves the menu to the shop node. If ShopMenu.Node is null, it logs an error
 * instead.
 */
using UnityEngine;

public class MoveToShop : EventDelegateAutocreator
{
    public override void Action()
    {
        MenuNode node = ShopMenu.Node;
        if (node != null)
            Menu.Instance.MoveTo(node);
        else
            Debug.LogError("<ShopMenu> not present or inactive on the scene, cannot MoveTo(shopNode)");
    }
}
