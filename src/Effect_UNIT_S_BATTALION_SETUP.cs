/*
 * Turns the target into a stationary buffed unit: it gains attack and defence mods, stops, loses
 * movement and collision, and is unregistered from the command. With a positive buff_level on the
 * linked command, it feeds veteran experience once a second while the unit has been out of battle
 * long enough. Reaching layer 2 or losing collision ends it, and OnEnd restores movement and
 * stations the unit if alive.
 */
using UnityEngine;

//空间记忆体兵营，占满一个兵位，但是可以提供强力增益
public class Effect_UNIT_S_BATTALION_SETUP : UnitEffect
{
    private float atk_up;
    private float def_up;
    private float no_battle_time_req; //不战斗的时间才有进度，否则重置
    private float sec_timer = 1f;
    private float exp_add;
    private Effect_UNIT_Veteran_Base eff_veteran;
    private bool remove_pop;

    public override void OnStart()
    {
        base.OnStart();

        //解决兵营模式无法出现exp免疫的问题，但是又需要考虑获得noocolider以删除自己
        if(target.cmd != null && target.cmd.sd.name == "T_BATTALION_RAD")
        {
            need_vef = false;
        }

        atk_up = sd.main.GetAsFloat("atk_up", 0f);
        def_up = sd.main.GetAsFloat("def_up", 0f);
        no_battle_time_req = sd.main.GetAsFloat("no_battle_time_req", 0f);
        remove_pop = sd.main.GetAsBool("remove_pop", false);

        target.unit_data.atk.CreateMod(ModAction.ADD, atk_up, mods);
        target.unit_data.def.CreateMod(ModAction.ADD, def_up, mods);

        // The move calls use move with ?. so a unit without move skips them.
        target.ClearStationed(); //之前的station结束，释放出来
        target.move?.Stop();
        target.move?.DisableMove();
        target.move?.SetCollider(false);

        //自身增益，生效后从出击队伍中移除，但是不会加到备战队伍 
        STG.self.command.UnRegUnit(target);

        //指挥模块元素加成
        if(link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            exp_add = link_cmd.Get<float>("buff_level").value;
            if(exp_add > 0)
            {
                eff_veteran = host.GetEffect<Effect_UNIT_Veteran_Base>();
            }
        }

        if (remove_pop)
        {
            target.pop_cost = 0;
            STG.self.unit_manager.pop_dirty = true;
        }
    }
    public override void OnLayerChange()
    {
        base.OnLayerChange();
        // A second application ends the effect instead of stacking it.
        if (layer >= 2)
        {
            tobedel = true;
        }
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.move?.EnableMove();
        if (!target.dead)
        {
            target.SetAsStationed();
            target.move?.SetCollider(true);
        }

        // Runs after SetAsStationed, so the hero unit ends up unstationed.
        if (target == STG.self.hero_unit)
        {
            target.UnStation();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if(target.no_collider)
        {
            tobedel = true;
        }

        //指挥系统
        if(eff_veteran == null || exp_add <= 0)
        {
            return;
        }

        // The countdown rests at 0 during battle, so experience comes as soon as the quiet time
        // passes, then once per second after.
        sec_timer = Mathf.Max(sec_timer - STG.game_delta_time, 0f);
        if(sec_timer <= 0 && target.non_battle_timer > no_battle_time_req)
        {
            eff_veteran.AddExp(exp_add);
            sec_timer += 1;
        }
    }

}
