// Stand-in for TMPro.TMP_InputField (TextMesh Pro): text with characterLimit, onValueChanged/onEndEdit/onSubmit; no keyboard.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }
        [Serializable]
        public class TextSelectionEvent : UnityEvent<string, int, int> { }

        string m_Text = "";
        bool m_Focused;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        SelectionEvent m_OnSelect = new SelectionEvent();
        SelectionEvent m_OnDeselect = new SelectionEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TMP_Text textComponent { get; set; }
        public int characterLimit { get; set; }
        public LineType lineType { get; set; }
        public bool readOnly { get; set; }
        public bool onFocusSelectAll { get; set; } = true;
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public bool isFocused { get { return m_Focused; } }
        public string text { get { return m_Text; } set { SetText(value, true); } }

        void SetText(string value, bool sendCallback)
        {
            if (value == null) value = "";
            if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        /// <summary>
        /// Focus is taken at once and onSelect fires from this call. In TextMesh Pro, the field
        /// becomes focused only on a later update.
        /// </summary>
        public void ActivateInputField()
        {
            if (readOnly || m_Focused) return;
            m_Focused = true;
            m_OnSelect.Invoke(m_Text);
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
            m_OnDeselect.Invoke(m_Text);
        }
    }
}
