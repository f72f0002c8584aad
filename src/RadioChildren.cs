/*
 * Shows one child of its node at a time and steps through the children in order. Becoming active
 * moves the menu to the current child.
 */
using UnityEngine;

public class RadioChildren : NodeEvents
{
	public MenuNode DefaultChild;

	private MenuNode[] ChildNodes;

	public int currentIndex;
	private int lastIndex;

	protected override void Awake()
	{
		base.Awake();

		ChildNodes = MyNode.ChildNodes;

		if (DefaultChild)
		{
			// Without a match, currentIndex keeps its inspector value.
			for(int i = 0; i < ChildNodes.Length; i ++)
			{
				if (DefaultChild == ChildNodes[i])
				{
					currentIndex = i;
				}
			}
		}

        // With three children lastIndex is 2, so ToNext stops at index 2 and ToPrev stops at 0.
        lastIndex = ChildNodes.Length-1;
	}

	protected override void OnCurrent_A()
	{
		ShowCurrentChild();
	}

	protected override void OnCurrent_I()
	{
	}
	
	private void ShowCurrentChild()
	{
		Menu.Instance.MoveTo(MyNode.ChildNodes[currentIndex]);
	}

	public bool HasHext()
	{
		return currentIndex < lastIndex;
	}

	public bool HasPrev()
	{
		return currentIndex > 0;
	}

	public void ToNext()
	{
		if (HasHext())
		{
			currentIndex++;
			ShowCurrentChild();
		}
	}

	public void ToPrev()
	{
		if (HasPrev())
		{
			currentIndex--;
			ShowCurrentChild();
		}
	}
}
