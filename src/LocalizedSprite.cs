/*
 * Pairs a sprite with the language it is shown for, serializable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class LocalizedSprite
{
    public LocalizedLanguage language;
    public Sprite sprite;
}
