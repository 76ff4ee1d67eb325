/*
 * Floating hint text with a colored image, spawned from the "FUI_TEXT_HINT" resource under the
 * stage object. The first Create puts it at a fixed world point. The second binds it to a unit,
 * and Update then follows that unit at an offset. Once bound, the hint destroys itself when the
 * unit is gone or dead; otherwise End removes it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class FUI_TEXT_HINT : MonoBehaviour
{
    public enum FUI_TEXT_HINT_COLOR
    {
        GREY,
        WHITE,
        RED,
        ORANGE,
        BLUE,
    }
    public TextMeshPro text;
    public MulColor mc_text;//使用MulColor改变颜色,但每种颜色占一行
    public MulColor mc_img;
    public void SetText(string content, FUI_TEXT_HINT_COLOR color)
    {
        text.text = content;
        // The enum value is used as the MulColor index, so GREY is 0 and BLUE is 4; both MulColors
        // need entries in that same order.
        mc_text.setColor((int)color);
        mc_img.setColor((int)color);
    }
    public void SetImgState(bool is_on)
    {
        mc_img.gameObject.SetActive(is_on);
    }

    public bool binding_mode = false;
    public STG_Unit binding_target = null;
    public Vector3 binding_offset;
    private void Update()
    {
        if (binding_mode)
        {
            // A bound hint never outlives its unit; it removes itself on the first frame the unit
            // is null or dead.
            if(binding_target == null || binding_target.dead)
            {
                Destroy(gameObject);
                return;
            }
            transform.position = binding_target.transform.position + binding_offset;
        }
    }
    public void BindObject(STG_Unit ob,Vector3 offset)
    {
        binding_mode = true;
        binding_target = ob;
        binding_offset = offset;
    }
    public void End()
    {
        // Unity's overloaded comparison makes this false once the component is destroyed, so
        // calling End after self-destruction is harmless.
        if(this != null)
        {
            Destroy(gameObject);
        }
    }
    public static FUI_TEXT_HINT Create(string content, FUI_TEXT_HINT_COLOR color, Vector3 wpos)
    {
        // Text in both Create overloads comes from the same prefab, but only this one fixes z at
        // -3.
        wpos.z = -3;//放在人物屏幕前
        var obj = GameObject.Instantiate(Resources.Load("FUI_TEXT_HINT") as GameObject, STG.self.transform);
        obj.name = "FUI_TEXT_HINT";
        obj.transform.position = wpos;
        var component = obj.GetComponent<FUI_TEXT_HINT>();
        component.SetText(content, color);
        return component;
    }
    public static FUI_TEXT_HINT Create(string content, FUI_TEXT_HINT_COLOR color, STG_Unit bind_target, Vector3 offset)
    {
        var obj = GameObject.Instantiate(Resources.Load("FUI_TEXT_HINT") as GameObject, STG.self.transform);
        obj.name = "FUI_TEXT_HINT";
        var component = obj.GetComponent<FUI_TEXT_HINT>();
        component.SetText(content, color);
        // No position is set here; the hint moves onto target plus offset at its first Update.
        component.BindObject(bind_target, offset);
        return component;
    }
}
