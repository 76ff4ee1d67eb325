// Stand-in for UnityEngine.UI.InputField (Unity UI): text with characterLimit, onValueChanged/onEndEdit; no keyboard.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class EndEditEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string m_Text = "";
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public int characterLimit { get; set; }
        /// <summary>
        /// Only stored here: unlike Unity's setter, it does not change lineType, inputType or
        /// character validation to suit the content type.
        /// </summary>
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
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
    }
}
