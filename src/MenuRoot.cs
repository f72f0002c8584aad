/*
 * Sets RootNode to the caller's nearest static node, which is where Back returns.
 */
using UnityEngine;

public class MenuRoot : MenuNode 
{
	protected override void ForwardFrom(MenuNode from) 
	{
		RootNode = from.GetLastStaticNode();
		base.ForwardFrom(from);
	}
}
