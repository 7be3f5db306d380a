// Stand-in for NGUI's widgets: the slider's value and the label's text, nothing drawn.
using System;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float fraction;

	public float value
	{
		get { return fraction; }
		set { fraction = Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : MonoBehaviour
{
	public string text;
}
