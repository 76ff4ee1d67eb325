/*
 * Group of units registered with STG on construction. It drops a member on death or faction
 * change, and once empty it unregisters itself and raises EVENT_ALL_DIE with the last unit to
 * leave. Subclasses override the member hooks, OnUpdate and the two position queries.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class UnitGroup
{
    public string name;
    /// <summary>
    ///  UnitGroup一建立就会加入STG 集合， 不用时必须Clear或者Destroy
    /// </summary>
    public UnitGroup()
    {
        STG.self.unit_groups.Add(this);
    }
    public List<STG_Unit> units = new List<STG_Unit>();

    public Action <STG_Unit> EVENT_ALL_DIE;

    public virtual void AddUnit(STG_Unit u)
    {
        units.Add(u);
        u.unit_group=this;
        u.EVENT_GROUP?.Invoke(this);
        // Death and faction change share one handler, so either one removes the unit from the
        // group.
        u.EVENT_Die += OnUnitDieOrBetrayed;
        u.SELF_FRACTION_CHANGE += OnUnitDieOrBetrayed;
    }
    public virtual void AddUnit(List<STG_Unit> u_list)
    {

        foreach (var u in u_list)
        {
            AddUnit(u);
        }
    }
    public virtual void OnUnitDieOrBetrayed(STG_Unit u=null)
    {
        units.Remove(u);
        // The handlers are removed so a later death or faction change of the same unit does not
        // call back into this group.
        u.EVENT_Die -= OnUnitDieOrBetrayed;
        u.SELF_FRACTION_CHANGE -= OnUnitDieOrBetrayed;
        if (units.Count<=0)
        {
            EVENT_ALL_DIE?.Invoke(u);
            STG.self.unit_groups.Remove(this);
        }
    }
    public virtual void OnUpdate()
    {

    }
    /// <summary>
    /// 获取平均位置
    /// </summary>
    public virtual Vector2 GetAvgPos()
    {
        Vector2 pos = Vector2.zero;
        foreach (var u in units)
        {
            pos += (Vector2)(u.transform.position);
        }
        // With no units the average stays at Vector2.zero.
        if (units.Count > 0)
        {
            pos /= units.Count;
        }
        return pos;
    }
    /// <summary>
    /// 暂时是最近的一个视为领导位置
    /// </summary>
    public virtual Vector2 GetLeaderPos(Vector2 target)
    {
        float min_dis=float.MaxValue;
        STG_Unit min_dis_u=null;
        foreach (var u in units)
        {
            // The strict comparison keeps the first of equally near units, and an empty group
            // returns Vector2.zero.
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
