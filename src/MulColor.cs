/*
 * Applies a color to whichever sprite, UI image, UI text or TextMeshPro components are on this
 * object. The color is either picked by index from the colors list or passed in directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class MulColor: MonoBehaviour
{
    public List<Color> colors;



    SpriteRenderer sr;
    UnityEngine.UI.Image img;
    UnityEngine.UI.Text txt;
    TMPro.TextMeshProUGUI tmpui;
    TMPro.TextMeshPro tmp;
    bool inited = false;
    /// <summary>
    /// Components are looked up once, on the first setColor call, and then cached.
    /// </summary>
    private void Init()
    {
        inited = true;
        sr = GetComponent<SpriteRenderer>();
        img = GetComponent<UnityEngine.UI.Image>();
        txt = GetComponent<UnityEngine.UI.Text>();
        tmpui = GetComponent<TMPro.TextMeshProUGUI>();
        tmp = GetComponent<TMPro.TextMeshPro>();
    }
    public void setColor(int ind)
    {
        // An index past the list's end changes nothing; for example, ind 3 with three colors
        // returns at once.
        if (ind > colors.Count - 1) return;
        if (!inited) Init();

        if (sr) sr.color = colors[ind];
        if (img) img.color = colors[ind];
        if (txt) txt.color = colors[ind];
        if (tmpui) tmpui.color = colors[ind];
        if (tmp) tmp.color = colors[ind];
    }
    public void setColor(Color c )
    {
        if (!inited) Init();

        if (sr) sr.color = c;
        if (img) img.color = c;
        if (txt) txt.color = c;
        if (tmpui) tmpui.color = c;
        if (tmp) tmp.color = c;
    }
}
