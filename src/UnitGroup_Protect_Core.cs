/*
 * Unit group that splits members into cores and bodyguards. On each update it compares each
 * guard's offset from a smoothed core center with the direction the cores moved, and turns that
 * into a move-speed multiplier. The multiplier is suspended while the guard has a battle target,
 * and then the center eases toward the new core average. When no cores remain, every bodyguard is
 * killed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class UnitGroup_Protect_Core: UnitGroup
{
    List<STG_Unit> core=new List<STG_Unit>();
    List<STG_Unit> bodyguard =new List<STG_Unit>();
    Vector2 core_avg_pos=Vector2.zero;
    public float PROTECT_DIS=2;
    Dictionary<STG_Unit,SuperMod<float>> dic_mods=new Dictionary<STG_Unit, SuperMod<float>>();
    public void AddCore(STG_Unit unit)
    {
        core.Add(unit);
        base.AddUnit(unit);
    }
    public void AddBodyGuard(STG_Unit unit)
    {
        bodyguard.Add(unit);
        base.AddUnit(unit);
    }
    public override void OnUnitDieOrBetrayed(STG_Unit u=null)
    {
        base.OnUnitDieOrBetrayed(u);
        core.Remove(u);
        bodyguard.Remove(u);
        SuperMod<float> mod;
        if (u!=null && dic_mods.TryGetValue(u,out mod))
        {
            mod.active=false;
            mod.cv.dirty=true;
            dic_mods.Remove(u);
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        Vector2 core_new_avg_pos=GetAvgPos();
        Vector2 core_offset_normal=(core_new_avg_pos-core_avg_pos).normalized;
        foreach (var bg in bodyguard)
        {
            Vector2 bg_offset=(Vector2)(bg.transform.position)-core_avg_pos;
            float dot=Vector2.Dot(core_offset_normal,bg_offset);
            // SmoothStep clamps its input to 0..1. With PROTECT_DIS at 2, a guard 1 or less ahead
            // along the core motion gets 1, one 2 or more ahead gets -0.5, and one 1.5 ahead gets
            // 0.25.
            float mod_val=Mathf.SmoothStep(-0.5f,1f,PROTECT_DIS-dot);
            if (!dic_mods.ContainsKey(bg))
            {
                SuperMod<float> mod=bg.unit_data.move_speed.CreateMod(
                    ModAction.MUL,
                    mod_val,
                    null
                    );
                dic_mods.Add(bg,mod);
            }
            else
            {
                dic_mods[bg].SetValue(mod_val);
            }
            if (bg.unit_ai.battle_target!=null)
            {
                dic_mods[bg].active=false;
                dic_mods[bg].cv.dirty=true;
            }
            else
            {
                dic_mods[bg].active=true;
                dic_mods[bg].cv.dirty=true;
            }
        }
        // Moving only 20% toward the new average each update makes the offset direction follow the
        // cores' recent motion.
        core_avg_pos=Vector2.Lerp(core_avg_pos,core_new_avg_pos,0.2f);
        if (core.Count<=0)
        {
            // Iterating backward keeps the remaining indices valid if a death removes the guard
            // from this list through OnUnitDieOrBetrayed.
            for (int i = bodyguard.Count-1; i >=0; i--)
            {
                bodyguard[i].Die();
            }
        }
    }
    public override Vector2 GetAvgPos()
    {
        // Only cores are averaged, and the result is Vector2.zero when none remain.
        Vector2 pos = Vector2.zero;
        foreach (var u in core)
        {
            pos += (Vector2)(u.transform.position);
        }
        if (core.Count > 0)
        {
            pos /= core.Count;
        }
        return pos;
    }
    /// <summary>
    /// 暂时是最近的一个视为领导位置
    /// </summary>
    public override Vector2 GetLeaderPos(Vector2 target)
    {
        float min_dis=float.MaxValue;
        STG_Unit min_dis_u=null;
        foreach (var u in core)
        {
            float dis=Vector2.Distance(u.transform.position, target);
            if (dis<min_dis)
            {
                min_dis_u=u;
                min_dis=dis;
            }
        }
        if (min_dis_u!=null)
        {
            return min_dis_u.transform.position;
        }
        return Vector2.zero;
    }
}
