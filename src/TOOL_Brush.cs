/*
 * Paint brush tool: while the mouse is held, it paints color into the map's color mask at the
 * cursor at the current size. Its palette icon is a one-pixel texture of that color. Its bottom
 * buttons change the size and open a color picker.
 */
using UnityEngine;


public class TOOL_Brush : ISLED_Tool
{
    public TOOL_Brush()
    {
        // The 1×1 texture is filled by UpdateTex, where Apply uploads the pixel so the icon shows
        // the new color.
        tool_tex = new Texture2D(1, 1);
        UpdateTex();
    }

    public void UpdateTex()
    {
        tool_tex.SetPixel(0, 0, color);
        tool_tex.Apply();
    }

    public override void OnSelect()
    {
        base.OnSelect();
        RefreashBottomBtn();
    }

    void RefreashBottomBtn()
    {

        MapEd.self.ui.AddBottonBtn("笔刷+", () =>
        {
            size++;
        });
        MapEd.self.ui.AddBottonBtn("笔刷-", () =>
        {
            size--;
        });
        MapEd.self.ui.AddBottonBtn("更换颜色", () =>
        {
            UI_Manager.self.GetWindow<ISLED_POP_COLOR_SEL>("MapEd_pop_color_sel", false).Show(color,(value)=> 
            {
                color = value;
                UpdateTex();
                // Rebuilds the palette so the icon shows the new color.
                MapEd.self.tool_list.Render(false);
            });
        });
    }


    bool drawing = false;
    public int size = 1;
    public Color color = Color.red;
    public override void OnMouseDown()
    {
        base.OnMouseDown();
        drawing = true;
    }
    public override void OnMouseUp()
    {
        base.OnMouseUp();
        drawing = false;
        // Resets to an out-of-reach position so the first frame of the next stroke always draws.
        last_pos = new Vector2(float.MinValue, float.MinValue);
    }

    Vector2 last_pos = new Vector2(float.MinValue, float.MinValue);

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (drawing)
        {
            Vector2 mwp = MouseWP() * MapEd.self.GetAccuracy();

            // Drawing is skipped while the cursor stays put. The check uses the position scaled by
            // the map accuracy, while the unscaled MouseWP() is what gets passed to DrawColorMask.
            if (last_pos != mwp)
            {
                MapEd.self.DrawColorMask(MouseWP(), color, size);
                last_pos = mwp;
            }
        }
    }
}
