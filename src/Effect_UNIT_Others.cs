/*
 * Unit effects that react to deaths and skill casts. One spawns an attack group where its target
 * dies. One makes the target use its special attack when a nearby player or monster unit dies. One
 * blocks skills cast close to the target. One summons followers that copy the target's HP, pass
 * their damage to it, and die when the effect ends.
 */
using System.Collections.Generic;

using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Die_Gen_Group : UnitEffect
{
    private float force;
    public override void OnStart()
    {
        base.OnStart();
        force = sd.main.GetAsFloat("force");
        target.EVENT_Die += OnUnitDie;
    }

    public void OnUnitDie(STG_Unit u)
    {
        // The handler unsubscribes itself, so the group is generated only once per subscription.
        target.EVENT_Die -= OnUnitDie;
        MonsterGenAdvanced.CreateGuradUnits(MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, force,GROUP_TYPE.ATK), u.transform.position, 3, 5);
    }

}

[xc.ExportCSLua]
public class Effect_UNIT_Use_Weapon_Near_Die : UnitEffect
{
    private float range;

    public override void OnStart()
    {
        base.OnStart();
        range = sd.main.GetAsFloat("range");
        STG.self.unit_manager.EVENT_UNIT_DIE += OnUnitDie;
    }

    public void OnUnitDie(STG_Unit unit)
    {
        // Checks run in order: within range, not the target itself, not neutral, and in the PLAYER
        // or MONSTER fraction. Any failed check returns without attacking.
        if(Vector2.Distance(unit.transform.position,target.transform.position) > range)
        {
            return;
        }
        if(unit == target)
        {
            return;
        }
        if(unit.neutral)
        {
            return;
        }
        if(unit.fraction != Fraction.PLAYER && unit.fraction != Fraction.MONSTER)
        {
            return;
        }
        target.unit_ai.SpeicalAttack(target.transform.position);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        STG.self.unit_manager.EVENT_UNIT_DIE -= OnUnitDie;
    }

}

[xc.ExportCSLua]
public class Effect_UNIT_Block_Skill : UnitEffect
{
    private float range;
    public override void OnStart()
    {
        base.OnStart();
        range = (sd.main.GetAsFloat("range"));
        SingletonCMN<GlobalEvent>.self.EVENT_SKILL_CAST_BEFORE += OnSkillCast;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_SKILL_CAST_BEFORE -= OnSkillCast;
    }
    public void OnSkillCast(ref Vector3 pos,ref EqCmd.CMDUsableResult res)
    {
        // This stops the handler from blocking skills once its target is null or dead.
        if(this.target == null || this.target.dead)
        {
            return;
        }
        // Converting the Vector3 cast position to Vector2 drops z, so range is measured in the x-y
        // plane only.
        if(Vector2.Distance(pos,this.target.transform.position) < range)
        {
            res = EqCmd.CMDUsableResult.BLOCK;
        }
    }

}

[xc.ExportCSLua]
public class Effect_UNIT_SMN_Follower : UnitEffect
{
    List<STG_Unit> followers = new List<STG_Unit>();
    public override void OnStart()
    {
        base.OnStart();
        string unit = sd.main.GetAsString("unit");
        if(string.IsNullOrEmpty(unit))
        {
            Debug.LogError("Require key unit!");
        }

        // num defaults to 1 when the key is absent.
        for(int i = 0; i < sd.main.GetAsInt("num",1); i ++)
        {
            STG_Unit f = STG.self.CreateUnitFromSD(unit, target.transform.position, target.fraction);

            // Only followers whose movement component implements IDrone are told to follow the
            // target.
            if((f.move as IDrone) != null)
            {
                (f.move as IDrone).SetDroneTarget(target);
            }

            followers.Add(f);

            f.EVENT_HURT_BEFORE += OnFollowerHurt;
        }
        target.EVENT_GROUP += OnGroup;


    }
	
    /// <summary>
    /// All damage aimed at a follower is redirected: the target takes it with the same attacker,
    /// and the follower's damage is set to 0 through the ref parameter.
    /// </summary>
    public void OnFollowerHurt(ref STG_Unit attacker, ref STG_Unit unit, ref float damage)
    {
        target.OnDam(damage,false,null,attacker);
        damage = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        foreach(STG_Unit u in followers)
        {
            if(u == null)
            {
                continue;
            }
            // Each frame copies the target's lost HP and max HP onto every follower, so the
            // followers show the same health as the target.
            u.reduced_hp = target.reduced_hp;
            u.unit_data.max_hp.SetDefaultValue(target.unit_data.max_hp.value);
        }
    }

    public void OnGroup(UnitGroup group)
    {
        // Runs once: the first time the target joins a group, its followers are added to that
        // group as well.
        target.EVENT_GROUP -= OnGroup;
        foreach(STG_Unit u in followers)
        {
            group.AddUnit(u);
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        foreach (STG_Unit u in followers)
        {
            if(u == null)
            {
                continue;
            }
            // The redirect handler is removed before each follower is killed.
            u.EVENT_HURT_BEFORE -= OnFollowerHurt;
            u.Die(true);
        }
    }
}
