/*
 * Attaches a 2D FX component to every renderer under the target unit's animation object and tunes
 * it from the effect's unit_vfx data. Init finds the component type by prefixing object_value with
 * _2dxFX_, adds the component where it is missing and enables it. It then writes each dic_values
 * pair into the field of the same name through reflection. End disables the collected components
 * and destroys this render object.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class EffectRender_2DFX : EffectRender
{
    private Color target_color;
    
    STG_Unit target;
    System.Type fx_type;

    List<MonoBehaviour> fx_list = new List<MonoBehaviour>();

    public override void Init()
    {
        target = (effect as UnitEffect).target;
        string fx = effect.sd.unit_vfx.object_value;
        // Type.GetType with a bare name returns null when no such type is found, and in that case
        // Init does nothing.
        fx_type = System.Type.GetType("_2dxFX_" + fx);
        
        
        
        
        if (fx_type != null)
        {
            Renderer[] renderers = target.ani.GetComponentsInChildren<Renderer>(true);

            foreach (var r in renderers)
            {
                // Existing components are reused, so repeated effects on the same renderer share
                // one instance.
                if (!r.gameObject.GetComponent(fx_type))
                {
                    r.gameObject.AddComponent(fx_type);
                }

                MonoBehaviour fx_script = (MonoBehaviour)r.gameObject.GetComponent(fx_type);
                fx_script.enabled = true;
                fx_list.Add(fx_script);

                if (fx_script != null)
                {
                    foreach (var pair in effect.sd.unit_vfx.dic_values)
                    {
                        object fx_value;
                        // A value holding 0x is a color code, so 0xFF0000 becomes #FF0000 for HTML
                        // parsing. Anything else is parsed as an invariant-culture float, so 0.5
                        // reads the same under any locale.
                        if(pair.Value.Contains("0x"))
                        {
                            string color_code= pair.Value.Replace("0x","#");
                            Color col = Color.white;
                            ColorUtility.TryParseHtmlString(color_code, out col);
                            fx_value = col;
                        }
                        else
                        {
                            fx_value=float.Parse(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        // Keys with no matching public field give null and are skipped by the
                        // conditional call.
                        System.Reflection.FieldInfo filed = fx_type.GetField(pair.Key);
                        filed?.SetValue(fx_script,fx_value);   
                    }
                }
            }
        }

        
    }

    public override void End()
    {
        foreach (var item in fx_list)
        {
            // The object is briefly activated so the component can be switched off, and then its
            // earlier active state is restored.
            bool era = item.gameObject.activeSelf;
            item.gameObject.SetActive(true);
            item.enabled = false;
            item.gameObject.SetActive(era);
        }

        Destroy(this.gameObject);
        
    }
}
