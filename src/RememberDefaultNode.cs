/*
 * On activation, stores this node's name as the main menu default.
 */
using UnityEngine;

public class RememberDefaultNode : NodeEvents 
{
	
    protected override void OnCurrent_A()
	{
		if (enabled)
		{
			base.OnCurrent_A();

			MainMenuDefaultNode.Instance.DefaultNodeName = MyNode.name;
		}
	}
}
