/*
 * Draws a bar from two sprite renderers. Their scales are computed against default sizes, and the
 * fill is driven through the bar material's _Repeat and _Value properties. InitSize must run
 * first, because Render(int,int) scales the background from the normal_bg_scale it stores.
 */
using UnityEngine;
using TMPro;


public class UI_BarGroup : MonoBehaviour
{
    public SpriteRenderer sr_bg;
    public SpriteRenderer sr_bar;
    public TextMeshPro txt_bar;

    public MulColor mc_bar;

    public Vector2 default_size_bar = new Vector2( 0.08f,0.06f);
    public Vector2 default_size_bg = new Vector2( 0.38f,0.13f);

    private Vector2 normal_bg_scale;

    public void InitSize(Vector2 size)
    {
        // Example: size (0.76, 0.26) gives background scale (2, 2); the bar shrinks by 0.08 to
        // (0.68, 0.18), so its scale is (8.5, 3).
        sr_bg.transform.localScale = normal_bg_scale = new Vector3(size.x / default_size_bg.x, size.y / default_size_bg.y);
        
        size.x -= 0.08f;
        size.y -= 0.08f;
        sr_bar.transform.localScale = new Vector3(size.x / default_size_bar.x, size.y / default_size_bar.y);
        if(txt_bar != null)
        {
            // Text is moved left in proportion to the background width, e.g. -0.4 at scale 2.
            txt_bar.rectTransform.localPosition = new Vector3(-0.2f * normal_bg_scale.x, 0, 0);
        }
    }

    public void SetColor(Color c)
    {
        sr_bar.color = c;
    }
    public void SetColorAsPreset(int ind)
    {
        mc_bar.setColor(ind);
    }

    /// <summary>
    /// PLAYER uses preset 0, MONSTER preset 1; any other value leaves the color unchanged.
    /// </summary>
    public void SetColorAsFraction(Fraction f)
    {
        switch (f)
        {
            default:
                break;
            case Fraction.PLAYER:
                mc_bar.setColor(0);
                break;
            case Fraction.MONSTER:
                mc_bar.setColor(1);
                break;
        }
    }

    /// <summary>
    /// Continuous fill: _Repeat is 0 and _Value is taken as given.
    /// </summary>
    public void Render(float f_value)
    {
        sr_bar.material.SetFloat("_Repeat", 0);
        sr_bar.material.SetFloat("_Value", f_value);
    }
    /// <summary>
    /// Segmented fill. For five or fewer segments the background narrows by fixed factors; a max of
    /// zero or below matches no case and keeps the previous scale. Example: 3 of 4 sets _Repeat 4,
    /// _Value 0.75 and background width 0.75 of normal.
    /// </summary>
    public void Render(int int_value, int max_value)
    {
        if (max_value <= 5)
        {
            switch (max_value)
            {
                case 5:
                    sr_bg.transform.localScale = new Vector2(normal_bg_scale.x*0.9f,normal_bg_scale.y);
                    break;
                case 4:
                    sr_bg.transform.localScale = new Vector2(normal_bg_scale.x * 0.75f, normal_bg_scale.y);
                    break;
                case 3:
                    sr_bg.transform.localScale = new Vector2(normal_bg_scale.x * 0.6f, normal_bg_scale.y);
                    break;
                case 2:
                    sr_bg.transform.localScale = new Vector2(normal_bg_scale.x * 0.4f, normal_bg_scale.y);
                    break;
                case 1:
                    sr_bg.transform.localScale = new Vector2(normal_bg_scale.x * 0.2f, normal_bg_scale.y);
                    break;
            }
        }
        else
        {
            sr_bg.transform.localScale = new Vector2(normal_bg_scale.x, normal_bg_scale.y);
        }
        sr_bar.material.SetFloat("_Repeat", max_value);
        sr_bar.material.SetFloat("_Value", int_value / (float)max_value);
    }
}
