/*
 * Base asset for a terrain option. It holds shared display settings and resolves the sprite-merge
 * and logic layer names, falling back to the asset name. InitRetarget and RenderAtPos are left
 * empty for subclasses such as rock options to override.
 */
using UnityEngine;

public class TerrainOptionBase : ScriptableObject
{
    /// <summary>
    /// Icon looked up under the terrain group by the asset name.
    /// </summary>
    public Sprite tool_icon
    {
        get { return IconDic.self.Get("terrain", name); }
    }

    public bool dont_render_in_game;
    public bool render_as_sprite;


    public string target_render_name;//分类
    public string logic_layer_name;

    public int render_layer;


    [Header("BASIC")]
    public bool tex_enabled = true;
    
    public Color color = Color.white;
    public Gradient grandient = new Gradient();
    public string category;

    public string source_replace;

    public Material replace_mat;

    public TexType tex_type;

    public virtual void InitRetarget()
    {

    }

    /// <summary>
    /// A null, empty or whitespace target_render_name falls back to the asset name;
    /// GetLogicLayerName follows the same rule.
    /// </summary>
    public virtual string GetSPMLayerName()
    {
        string name_to_show;
        if (!string.IsNullOrWhiteSpace(target_render_name))
        {
            name_to_show = target_render_name;
        }
        else
        {
            name_to_show = name;
        }
        return name_to_show;
    }

    public virtual string GetLogicLayerName()
    {
        if (!string.IsNullOrWhiteSpace(logic_layer_name))
        {
            return logic_layer_name;
        }
        else
        {
            return name;
        }
    }

    public virtual void RenderAtPos(TerrainRender_NEW terrain, Inctor2 pos)
    {

    }
}
