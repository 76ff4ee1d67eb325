// Stand-in for UnityEngine.UI.Dropdown (Unity UI): options, value (clamped, onValueChanged on change) and caption; no popup list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> m_Options = new List<OptionData>();
        DropdownEvent m_OnValueChanged = new DropdownEvent();
        int m_Value;

        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public int value { get { return m_Value; } set { Set(value); } }

        void Set(int v, bool sendCallback = true)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : "";
            if (captionImage != null) { captionImage.sprite = data == null ? null : data.image; captionImage.enabled = captionImage.sprite != null; }
        }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        /// <summary>
        /// Does nothing here, since this stub never opens a list; Unity's Hide closes and destroys
        /// the open popup.
        /// </summary>
        public void Hide() { }
    }
}
