using UnityEngine;

// Inspector note on a field; it changes nothing at run time.
public class HelpBoxAttribute : PropertyAttribute
{
    public string text;

    public HelpBoxAttribute(string text)
    {
        this.text = text;
    }
}
