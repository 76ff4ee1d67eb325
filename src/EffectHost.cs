/*
 * Keeps the effects on one unit, creating them through the add methods and ticking them in
 * UpdateEffects. Most add methods first look for a live effect with the same SD_Effect and renew
 * or stack it. Otherwise they build the object from the SD, load it, set time and layer, append
 * it, assign host and call OnStart. Removal is deferred: RemoveEffect and the timers only mark
 * tobedel, and UpdateEffects later calls OnEnd and drops the effect from both lists.
 * effects_with_icons mirrors the subset whose SD has an icon sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EffectHost
{
    public STG_Unit unit;

    /// <summary>
    /// Raised by the layer and unit-effect add methods; nothing in this class clears it.
    /// </summary>
    public bool dirty;

    public List<Effect> effects = new List<Effect>();
    /// <summary>
    /// Subset of effects whose SD supplies an icon sprite; UpdateEffects removes entries here
    /// together with their removal from effects.
    /// </summary>
    public List<Effect> effects_with_icons = new List<Effect>();
    /// <summary>
    /// Lifetime given to layered effects when created, on each fixed-layer renewal, and after each
    /// lingering layer drop in UpdateEffects.
    /// </summary>
    public const float LAYER_TIME = 5;
    Dictionary<SD_Effect, float> dic_thres = new Dictionary<SD_Effect, float>();

    /// <summary>
    /// With renewal on (the default), an existing live effect of the same SD is returned and its
    /// time is only ever extended: 3 left with duration 5 gives 5, while 8 left stays 8. Returns
    /// null if the SD yields no effect object.
    /// </summary>
    public Effect AddEffect(SD_Effect sd, float duration, bool renew_instead_of_new = true)
    {
        if (renew_instead_of_new)
        {
            var e1 = GetEffect(sd);
            if (e1 != null)
            {
                if (e1.time_left <= duration)
                {
                    e1.time_left = duration;
                }
                return e1;
            }
        }
        var e = sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        e.LoadSD(sd);
        e.time_left = duration;
        effects.Add(e);
        // Host is assigned and the effect is already listed before OnStart runs.
        e.host = this;
        e.OnStart();
        // Only effects whose SD supplies an icon sprite join effects_with_icons.
        if (e.sd.GetIconSp() != null)
        {
            effects_with_icons.Add(e);
        }
        return e;
    }

    /// <summary>
    /// 层数直接操作
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="layer"></param>
    /// <param name="layer_fixed"></param>
    /// <returns></returns>
    public Effect AddEffect_Layer(SD_Effect sd, int layer, bool layer_fixed = false)
    {
        dirty = true;
        var e1 = GetEffect(sd);
        if (e1 != null)
        {
            // Fixed mode raises the layer to the requested value but never lowers it, and restarts
            // the LAYER_TIME timer, so layer 4 with request 2 stays 4. Otherwise the count is
            // added (3 plus 2 gives 5) and OnLayerChange fires, with the timer untouched.
            if (layer_fixed) //固定层数
            {
                if (e1.layer < layer) //只能大于
                {
                    e1.layer = layer;
                }
                e1.time_left = LAYER_TIME;
            }
            else //不固定层数
            {
                e1.layer += layer;
                e1.OnLayerChange();
            }
            return e1;
        }
        else
        {
            var e = sd.GetEffectObject();
            if (e == null)
            {
                return null;
            }
            e.LoadSD(sd);
            // New layered effects start with the full LAYER_TIME in either mode.
            e.time_left = LAYER_TIME;
            e.layer = layer;
            effects.Add(e);
            e.host = this;
            e.OnStart();
            if (e.sd.GetIconSp() != null)
            {
                effects_with_icons.Add(e);
            }
            return e;
        }
    }

    /// <summary>
    /// Unless force_new, a live effect of the same SD is reused, keeping the longer of its
    /// remaining time and duration, so the default -1 never shortens it. The SD's effect object
    /// must be a UnitEffect or the explicit cast throws.
    /// </summary>
    public UnitEffect AddUnitEffect(SD_Effect sd, STG_Unit source = null, float duration = -1, bool force_new = false) 
    {
        dirty = true;
        if (!force_new)
        {
            var e1 = GetEffect(sd);
            if (e1 != null)
            {
                e1.time_left = Mathf.Max(e1.time_left, duration);
                return e1 as UnitEffect;
            }
        }

        UnitEffect e = (UnitEffect)sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        // Target is the host's unit and source may be null; both are set before LoadSD and
        // OnStart.
        e.target = unit;
        e.source = source;
        e.LoadSD(sd);
        e.time_left = duration;
        effects.Add(e);
        e.host = this;
        e.OnStart();
        if (e.sd.GetIconSp() != null)
        {
            effects_with_icons.Add(e);
        }
        return e;
    }

    /// <summary>
    /// 新机制，支持不叠加层数的效果，如果是层数，部分支持叠加
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="source"></param>
    /// <param name="layer"></param>
    /// <param name="time"></param>
    /// <param name="stackable"></param>
    /// <param name="link_cmd"></param>
    /// <returns></returns>
    public UnitEffect AddUnitEffect_NEW(SD_Effect sd, STG_Unit source = null, int layer = 1, float time = -1, bool stackable = false, EqCmd link_cmd = null)
    {
        dirty = true;
        //已经有了，先检查叠加
        var e1 = GetEffect(sd);
        // An existing effect keeps the longer time. For LAYER and LAYER_PASS types, a stackable
        // call adds layers (2 plus 3 gives 5), while a non-stackable one only raises to the
        // requested count (2 becomes 3, 4 stays 4). Each of those paths then calls OnLayerChange;
        // other time types keep their layer.
        if (e1 != null)
        {
            e1.time_left = Mathf.Max(e1.time_left, time);
            if(e1.sd.time_type == EffectTimeType.LAYER || e1.sd.time_type == EffectTimeType.LAYER_PASS)
            {
                if (stackable)
                {
                    e1.layer += layer;
                    e1.OnLayerChange();
                }
                else if (e1.layer < layer)
                {
                    e1.layer = layer;
                    e1.OnLayerChange();
                }
            }

            return e1 as UnitEffect;
        }

        UnitEffect e = (UnitEffect)sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        e.target = unit;
        e.source = source;
        e.LoadSD(sd);
        e.time_left = time;
        e.layer = layer;
        effects.Add(e);
        e.host = this;
        // link_cmd is only stored on newly created effects; a reused one keeps its own.
        e.link_cmd = link_cmd;
        e.OnStart();
        if (e.sd.GetIconSp() != null)
        {
            effects_with_icons.Add(e);
        }
        return e;
    }


    /// <summary>
    /// 层数可以直接操作
    /// 由于有手动移除的，所以需要永久有效。
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="source"></param>
    /// <param name="layer"></param>
    /// <param name="layer_fixed"></param>
    /// <returns></returns>
    public UnitEffect AddUnitEffect_Layer(SD_Effect sd, STG_Unit source, int layer, bool layer_fixed)
    {
        dirty = true;
        var e1 = GetEffect(sd);
        if (e1 != null)
        {
            // Fixed mode raises to the requested layer and restarts LAYER_TIME; otherwise the
            // count is added and the timer left as is. source is only used when a new effect is
            // created.
            if (layer_fixed)
            {
                if (e1.layer < layer)
                {
                    e1.layer = layer;
                }
                e1.time_left = LAYER_TIME;
            }
            else
            {
                e1.layer += layer;
            }

            return e1 as UnitEffect;
        }
        else
        {
            UnitEffect e = (UnitEffect)sd.GetEffectObject();
            if (e == null)
            {
                return null;
            }
            e.target = unit;
            e.source = source;
            e.LoadSD(sd);
            e.time_left = LAYER_TIME;
            e.layer = layer;
            effects.Add(e);
            e.host = this;
            e.OnStart();
            if (e.sd.GetIconSp() != null)
            {
                effects_with_icons.Add(e);
            }
            return e;
        }
    }

    /// <summary>
    /// 这个没有时间，需要返回效果
    /// </summary>
    /// <param name="sd"></param>
    /// <param name="cmd"></param>
    /// <param name="force_new"></param>
    /// <returns></returns>
    public CmdEffect AddCmdEffect(SD_Effect sd, EqCmd cmd, bool force_new = false)
    {
        CmdEffect e = null;
        // Unless force_new, a live effect of this SD is returned as is, with its existing cmd left
        // unchanged.
        if (!force_new)
        {
            e = (CmdEffect)GetEffect(sd);
            if (e != null)
                return e;
        }

        e = (CmdEffect)sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        e.LoadSD(sd);
        // -1 means no set duration, so expiry depends on the SD's time type in UpdateEffects;
        // command effects are not put into effects_with_icons here.
        e.time_left = -1;
        effects.Add(e);
        e.host = this;
        e.cmd = cmd;
        e.OnStart();
        return e;
    }

    /// <summary>
    /// Always creates a new effect, with no lookup of an existing one and no icon registration. The
    /// SD must produce an EqSystemEffect, since eq is assigned through an as-cast.
    /// </summary>
    public EqSystemEffect AddEqSystemEffect(SD_Effect sd, EqCmd eq, float duration = -1f)
    {
        var e = sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        e.LoadSD(sd);
        e.time_left = duration;
        effects.Add(e);
        e.host = this;
        (e as EqSystemEffect).eq = eq;
        e.OnStart();
        return e as EqSystemEffect;
    }

    /// <summary>
    /// Always creates a new RemoteUnitEffect targeting the host's unit and tied to parent_effect;
    /// no source is set and no icon is registered.
    /// </summary>
    public RemoteUnitEffect AddRemoteUnitEffect(SD_Effect sd, CmdEffect parent_effect, float duration = -1f)
    {
        UnitEffect e = (UnitEffect)sd.GetEffectObject();
        if (e == null)
        {
            return null;
        }
        e.target = unit;
        e.LoadSD(sd);
        e.time_left = duration;
        effects.Add(e);
        e.host = this;
        (e as RemoteUnitEffect).parent_effect = parent_effect;
        e.OnStart();
        return e as RemoteUnitEffect;
    }


    /// <summary>
    /// Returns the first effect whose SD arc_type matches, including effects already marked
    /// tobedel, or null.
    /// </summary>
    public Effect FindEffectWithArcType(string arc_type)
    {
        foreach (var e in effects)
        {
            if (e.sd.arc_type == arc_type)
            {
                return e;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Returns the first live effect that is a T or derives from it, skipping those marked tobedel.
    /// </summary>
    public T GetEffect<T>() where T : Effect
    {
        foreach (var e in effects)
        {
            if (e.tobedel)
                continue;
            else if (e is T)
            {
                return e as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by SD name rather than by reference, skipping effects marked tobedel.
    /// </summary>
    public Effect GetEffect(string sd_name)
    {
        foreach (var e in effects)
        {
            if (e.tobedel)
                continue;
            else if (e.sd.name == sd_name)
            {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// Compares SD by reference; the reuse checks in the add methods go through this, so an effect
    /// marked for removal is never renewed and a new one is created beside it until the next update
    /// drops the old.
    /// </summary>
    public Effect GetEffect(SD_Effect sd)
    {
        foreach (var e in effects)
        {
            if (e.tobedel)
                continue;
            else if (e.sd == sd)
            {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// Only flags the effect; OnEnd and list removal happen on the next UpdateEffects, and a null
    /// argument is ignored.
    /// </summary>
    public void RemoveEffect(Effect e)
    {
        if (e != null)
            e.tobedel = true;
    }

    public void UpdateEffects()
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = effects.Count - 1; i >= 0; i--)  //等于或大于在禁用的时候会删除，导致报错，实时修改count
        {
            // OnEnd or OnUpdate can shrink the list mid-loop; if the index has fallen past the
            // end, the rest of this pass is skipped.
            if (i >= effects.Count)
                return;

            var e = effects[i];
            switch (e.sd.time_type)
            {
                // LAYER effects have no timer and end only when their layer count reaches zero or
                // below.
                case EffectTimeType.LAYER:
                    if (e.layer <= 0)
                    {
                        e.tobedel = true;
                    }
                    break;
                case EffectTimeType.LAYER_PASS:
                    if (e.layer <= 0)
                    {
                        e.tobedel = true;
                    }
                    else
                    {
                        e.time_left -= STG.game_delta_time;
                        if (e.time_left <= 0)
                        {
                            // Lingering effects lose one layer per LAYER_TIME instead of ending:
                            // layer 3 drops to 2, 1, then 0 over three expiries, and the effect is
                            // marked for deletion on the following update.
                            if (e.sd.linger) //减层数再加
                            { 
                                e.layer--;
                                e.time_left = LAYER_TIME;
                            }
                            else //直接删
                            {
                                e.tobedel = true;
                            }
                        }
                    }
                    break;
                case EffectTimeType.TIME_PASS:
                    e.time_left -= STG.game_delta_time;
                    if (e.time_left <= 0)
                    {
                        e.tobedel = true;
                    }
                    break;
                // FIXED effects never tick and leave only through RemoveEffect or ClearAllEffects.
                case EffectTimeType.FIXED:
                    break;
            }

            // Marked effects get OnEnd before leaving both lists, while live ones get OnUpdate, so
            // an effect marked this frame is not updated again.
            if (e.tobedel)
            {
                e.OnEnd();
                effects.RemoveAt(i);
                effects_with_icons.Remove(e);
            }
            else
            {
                e.OnUpdate();
            }
        }
    }

    /// <summary>
    /// Calls OnEnd on every effect, then empties the effects list in one step.
    /// </summary>
    public void ClearAllEffects()
    {
        foreach (var e in effects)
        {
            e.OnEnd();
        }
        effects.Clear();
    }


    /// <summary>
    /// Forwards the shadow state to each effect in list order.
    /// </summary>
    internal void UpdateInShadow(bool in_shadow)
    {
        foreach (var e in effects)
        {
            e.UpdateInShadow(in_shadow);
        }
    }
}
