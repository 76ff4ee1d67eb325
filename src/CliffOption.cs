/*
 * Sorts cliff sprites into a horizontal and a vertical set by the first letter of their
 * lower-cased name, and counts each accepted sprite in total.
 */
using UnityEngine;

[CreateAssetMenu]
public class CliffOption : TerrainOptionBase
{
    public SpriteSet cliff_sp_h;
    public SpriteSet cliff_sp_v;
    public int total;

    public void ClearSpriteSettings()
    {
        cliff_sp_h = new SpriteSet();
        cliff_sp_v = new SpriteSet();
        total = 0;
    }

    /// <summary>
    /// Only names starting with h or v are kept; others are logged and dropped. The whole
    /// lower-cased name goes to RegSprite for its rare check.
    /// </summary>
    public void RegSpriteSetting(Sprite sp)
    {
        string full = sp.name.ToLower();
        string pref = full.Substring(0, 1);

        switch (pref)
        {
            case "h": //horizontal
                total++;
                cliff_sp_h.RegSprite(sp, full);
                break;
            case "v": //vertical
                total++;
                cliff_sp_v.RegSprite(sp, full);
                break;
            default:
                Debug.Log("drop: " + full);
                break;
        }
    }
}
