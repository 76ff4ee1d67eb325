/*
 * Serializable pair that names a bottom terrain and a cliff.
 */
using UnityEngine;

[System.Serializable]
public class CliffSetting
{
    public string BottomTerrain;
    public string Cliff;
}
