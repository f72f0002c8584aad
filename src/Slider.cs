/*
 * Draws an immediate-mode GUI slider in ControlRect with the given styles and writes the dragged
 * position back into value, horizontally or vertically.
 */
using UnityEngine;

public class Slider : Control
{
	// ориентация
	public enum Orientation {Vertical, Horizontal};

	// позиция
	public float value;

	// границы
	public float minValue;
	/// <summary>
	/// minValue and maxValue are passed unchanged to the GUI slider, which limits value to that
	/// range.
	/// </summary>
	public float maxValue;

	// ориентация слайдера
	public Orientation orientation;

	// стили слайдера
	public GUIStyle sliderStyle;
	public GUIStyle thumbStyle;

	/// <summary>
	/// value changes only here, during GUI events.
	/// </summary>
	void OnGUI()
	{
		// горизонтальный ползунок
		if (orientation == Orientation.Horizontal)
			value = GUI.HorizontalSlider(ControlRect, value, minValue, maxValue, sliderStyle, thumbStyle);

		// вертикальный ползунок
		else if (orientation == Orientation.Vertical)
			value = GUI.VerticalSlider(ControlRect, value, minValue, maxValue, sliderStyle, thumbStyle);
	}
}
