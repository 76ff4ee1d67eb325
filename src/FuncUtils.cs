using UnityEngine;
using System;

/// <summary>
/// Color change event.
/// </summary>
[Serializable]
public class ColorChangedEvent : UnityEngine.Events.UnityEvent<Color> { }

/// <summary>
/// HSV change event.
/// </summary>
public class HSVChangedEvent : UnityEngine.Events.UnityEvent<float, float, float> { }
