using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the on-screen controls. ControlRect is in GUI space (origin top left); each Update keeps
/// the touches that began inside it, until they end, and the state of the mouse over it.
/// </summary>
public abstract class Control : MonoBehaviour
{
	public enum MouseState {Out, Hover, Down, Up, Stay};

	public Rect ControlRect;
	public MouseState mouseState;

	List<Touch> touches = new List<Touch>();
	List<int> fingers = new List<int>();

	public bool hasTouches
	{
		get { return touches.Count > 0; }
	}

	public int touchCount
	{
		get { return touches.Count; }
	}

	public Touch GetTouch(int index)
	{
		return touches[index];
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		// Touch and mouse positions have their origin at the bottom left; ControlRect at the top left.
		// A finger that begins inside belongs to the control until it ends, wherever it moves.
		touches.Clear();
		List<int> held = new List<int>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			if (fingers.Contains(t.fingerId) || (t.phase == TouchPhase.Began
				&& ControlRect.Contains(new Vector2(t.position.x, Screen.height - t.position.y))))
			{
				touches.Add(t);
				if (t.phase != TouchPhase.Ended)
					held.Add(t.fingerId);
			}
		}
		fingers = held;

		Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if (!ControlRect.Contains(mouse))
			mouseState = MouseState.Out;
		else if (Input.GetMouseButtonDown(0))
			mouseState = MouseState.Down;
		else if (Input.GetMouseButtonUp(0))
			mouseState = MouseState.Up;
		else if (Input.GetMouseButton(0))
			mouseState = MouseState.Stay;
		else
			mouseState = MouseState.Hover;
	}
}
