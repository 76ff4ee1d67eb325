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
        bool m_Focused;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        SubmitEvent m_OnSubmit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public bool readOnly { get; set; }
        public bool multiLine { get { return lineType != LineType.SingleLine; } }
        public int caretPosition { get; set; }
        public OnValidateInput onValidateInput { get; set; }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_Focused; } }
        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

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

        public void ActivateInputField() { if (!readOnly) m_Focused = true; }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
        public void ForceLabelUpdate() { }
    }
}
