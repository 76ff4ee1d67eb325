// Stand-in for UnityEngine.UI.Slider and Scrollbar (Unity UI): value clamped to its range, onValueChanged on change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;
        float m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        /// <summary>
        /// Unity calls UpdateVisuals after a change to move the fill and handle rects; this stub
        /// only stores the value and notifies.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }
}
