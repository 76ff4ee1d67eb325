/*
 * Binds a child Slider, found even if inactive, to a float setting. The getter value is shown
 * without firing events, and user changes go to the setter.
 */
using System;
using UnityEngine;

public class UI_OPT_SLIDER : MonoBehaviour
{
	private UnityEngine.UI.Slider slider;
	public void SetUp(float min, float max, Func<float>_ValueGetter, Action<float>_ValueSetter)
	{
		ValueGetter = _ValueGetter;
		ValueSetter = _ValueSetter;
		slider = GetComponentInChildren<UnityEngine.UI.Slider>(true);
		slider.minValue = min;
		slider.maxValue = max;
		slider.SetValueWithoutNotify(ValueGetter());
		// The listener reads the ValueSetter field when it fires, so after repeated SetUp calls
		// every stacked listener calls the latest setter.
		slider.onValueChanged.AddListener((float v)=>{
			ValueSetter(v);
		});
	}
	public Func<float> ValueGetter;
	public Action<float> ValueSetter;
}
