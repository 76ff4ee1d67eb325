/*
 * Every up_time seconds of game time, each player troop's def grows by def_up. Each unit keeps a
 * single ADD mod in dic_counter whose value keeps adding up. Mods of dead units are dropped from
 * mods, and their keys are removed, before new bonuses go out. LevelStart loads the interval and
 * step and empties the map before OnUpdate counts.
 */
using System.Collections.Generic;

/// <summary>
/// 每隔一段时间给所有单位增加防御。（同一个单位只保留一个防御修正，数值累加）。
/// </summary>
public class Effect_CMD_AUTO_DEF_UP:CmdEffect
{
    //内部标记
    Dictionary<STG_Unit, SuperMod<float>> dic_counter = new Dictionary<STG_Unit, SuperMod<float>>();
    //内部标记，用于删除
    List<STG_Unit> dead_u=new List<STG_Unit>();

    float up_time;
    float def_up;
    float timer;
    public override void LevelStart()
    {
        base.LevelStart();
        up_time = sd.main.GetAsFloat("time");
        def_up = sd.main.GetAsFloat("def");
        dic_counter.Clear();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer < up_time)
            return;

        // Subtracting keeps the overshoot: with up_time 10 and timer 10.3, the next interval
        // starts at 0.3.
        timer -= up_time;
        // Dead keys are gathered first and removed after the loop, because removing from a
        // Dictionary while enumerating its keys throws.
        dead_u.Clear();
        foreach (var item in dic_counter.Keys)
        {
            if (item.dead)
            {
                dead_u.Add(item);
                mods.Remove(dic_counter[item]);
            }
        }
        foreach (var item in dead_u)
        {
            dic_counter.Remove(item);
        }
        //更改原有的属性
        foreach (var item in STG.self.unit_manager.player_troops)
        {
            if (dic_counter.ContainsKey(item))
            {
                // Marking cv dirty makes the larger value apply; with def_up 2, a unit present for
                // three ticks holds +6.
                dic_counter[item].mod_value += def_up;
                dic_counter[item].cv.dirty = true;
            }
            else
            {
                dic_counter.Add(item,
                item.unit_data.def.CreateMod(ModAction.ADD, def_up, mods));
            }
        }
    }

}
