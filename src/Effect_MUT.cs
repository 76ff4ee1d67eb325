/*
 * Game effects, each configured in OnStart from keys in this.sd.main and then run either by
 * counting STG.game_delta_time in OnUpdate or by handlers on GlobalEvent or cmd events, which
 * OnEnd or Deactivate detach again. The plain Effect subclasses act on the whole match: they fire
 * a weapon, spawn player units, grant resources on kills, or adjust units and drops as they are
 * created. The CmdEffect subclasses serve one command: they answer CanUse or HasTech, drive
 * cmd.capacity.value_left and cmd.icon_index for display, or replace a cost with a SET mod
 * recomputed every frame. Most of them read and change the shared STG.self state, and OnStart has
 * to run before the per-frame or event code uses the values it reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Effect_MUT_EXTERNAL_BOMB : Effect
{
    string weapon;
    SD_Weapon sd_wp;


    float interval;
    float timer;

    /// <summary>
    /// Fixed ten-slot hit buffer for OverlapCircleNonAlloc, so at most ten colliders are considered
    /// per shot and none is allocated per frame.
    /// </summary>
    Collider2D[] cols=new Collider2D[10];
    public override void OnStart()
    {
        base.OnStart();
        this.weapon = this.sd.main.GetAsString("weapon", "");
        this.interval = this.sd.main.GetAsFloat("interval");
        SDBase<SD_Weapon>.Has(this.weapon, true);
        this.sd_wp = SDBase<SD_Weapon>.dic[this.weapon];
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Subtracting interval instead of resetting keeps the overshoot: with interval 2 and timer
        // 2.3 the bomb fires and 0.3 carries over. At most one bomb fires per frame, even after a
        // long frame.
        this.timer += STG.game_delta_time;
        if (this.timer > this.interval)
        {
            timer -= interval;
            Vector2 target_pos;
            // Aim point falls back in order: the living hero's position, then the average position
            // of command units, then the player base.
            if (STG.self.hero_unit != null)
            {
                target_pos = STG.self.hero_unit.transform.position;
            }
            else if (STG.self.command.units.Count != 0)
            {
                target_pos = STG.self.command.avg_pos;
            }
            else
            {
                target_pos = STG.self.player_base_pos;
            }
            STG_Unit enemy = null;
            // Searches a radius of 10 around the aim point, on the monster layer mask only.
            int ret = Physics2D.OverlapCircleNonAlloc(target_pos, 10f, this.cols, ConstData.GetLayerMask(Fraction.MONSTER));
            for (int i = 0; i < ret; i++)
            {
                STG_Unit comp = this.cols[i].GetComponent<STG_Unit>();
                // Takes the first usable hit in buffer order, not the nearest one. Units that are
                // untargetable or flagged no_collider are skipped.
                if (!(comp == null) && comp.targetable && !comp.no_collider)
                {
                    enemy = comp;
                    break;
                }
            }
            if(enemy != null)
            {
                target_pos = enemy.transform.position;
            }else
            {
                // With no enemy found, the bomb lands at a random point up to 4 units from the aim
                // point.
                target_pos += UnityEngine.Random.insideUnitCircle * 4;
            }
            // No WeaponData is passed, and the same point is given for both position arguments.
            sd_wp.TriggerAt((WeaponData)null, target_pos, target_pos, null);
        }
    }
}
public class Effect_MUT_REINFORCE_TROOPER : Effect
{
    float interval;
    string unit;
    int num;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        interval = this.sd.main.GetAsFloat("interval");
        unit = this.sd.main.GetAsString("unit");
        num = this.sd.main.GetAsInt("num");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        this.timer += STG.game_delta_time;
        // Uses >= where the bomb effect uses >, so a timer landing exactly on interval fires here.
        // The overshoot carries over the same way.
        if (this.timer >= this.interval)
        {
            this.timer -= this.interval;
            for(int i = 0; i < num; i++)
            {
                // Each of the num units gets its own random offset within radius 4 of the player
                // position.
                Vector2 rp = STG.self.command.GetPlayerPos() + UnityEngine.Random.insideUnitCircle * 4;
                STG.self.DoUnitCreateFX(rp, (Vector2 pos) =>
                {
                    // The unit is created in the callback at the position DoUnitCreateFX hands
                    // back, so it appears only when that effect calls it. It is then stationed
                    // with argument 0.
                    STG.self.CreateUnitFromSD(unit, pos, Fraction.PLAYER).SetAsStationed(0f);
                });
            }
        }
    }
}
public class Effect_MUT_DEF_AIDE : Effect
{
    string unit;
    int num;
    public override void OnStart()
    {
        base.OnStart();
        unit = this.sd.main.GetAsString("unit");
        num = this.sd.main.GetAsInt("num");
        // Handler is attached in OnStart and detached in OnEnd. Nodes cleared before OnStart or
        // after OnEnd spawn nothing.
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED += OnNodeClear;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED -= OnNodeClear;
    }
    void OnNodeClear(MapNode node)
    {
        // Only resource nodes trigger reinforcements. Each clear spawns num player units within
        // radius 4 of the node, each through the creation FX callback.
        if(node is Node_Resource)
        {
            for (int i = 0; i < num; i++)
            {
                STG.self.DoUnitCreateFX(node.pos+ UnityEngine.Random.insideUnitCircle * 4, (Vector2 pos) =>
                {
                    STG.self.CreateUnitFromSD(unit, pos, Fraction.PLAYER);
                });
            }
        }
    }
}
public class Effect_MUT_ADVANCED_RES : Effect
{
    float spd_mul;
    float hp_mul;
    public override void OnStart()
    {
        base.OnStart();
        spd_mul = this.sd.main.GetAsFloat("spd_mul");
        hp_mul = this.sd.main.GetAsFloat("hp_mul");
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += OnUnitCreate;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= OnUnitCreate;
    }

    /// <summary>
    /// Applies only to units created while subscribed. Units that already exist are not changed.
    /// </summary>
    void OnUnitCreate(STG_Unit u)
    {
        if(u == STG.level_data.player_base)
        {
            return;
        }
        // Only units that carry an Effect_UNIT_Farmer_Manager are boosted.
        var farmer = u.effect_host.GetEffect<Effect_UNIT_Farmer_Manager>();
        if (farmer == null)
            return;
        // With spd_mul 0.5, farmer_max is multiplied by 1.5, and a farmer_create_time of 6 becomes
        // 4.
        farmer.farmer_max *= 1f + spd_mul;
        farmer.farmer_create_time /= (1f + spd_mul);
        // The HP multiplier mod is registered in this.mods, tying it to this effect's own mod
        // list.
        u.unit_data.max_hp.CreateMod(ModAction.MUL, hp_mul,this.mods);
    }
}
public class Effect_MUT_GHP_ABSORB : Effect
{
    int add;
    int max;
    public override void OnStart()
    {
        base.OnStart();
        add = this.sd.main.GetAsInt("add");
        max = this.sd.main.GetAsInt("max");
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += OnUnitKilled;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED -= OnUnitKilled;
    }

    void OnUnitKilled(STG_Unit attacker,STG_Unit vitim)
    {
        // max works as a remaining budget that drops by add per monster kill. With add 2 and max
        // 5, kills leave 3, then 1, then -1. All three grant GHP and later kills grant none.
        if (max <= 0)
            return;
        if(vitim.fraction== Fraction.MONSTER)
        {
            // GHP is added only when the flying icon's callback runs, not at the moment of the
            // kill. Only victims of the MONSTER fraction count.
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.GHP), vitim.transform.position,()=> {
                STG.self.AddGHP(add);
            });
            max -= add;
        }
    }
}
public class Effect_MUT_DOUBLE_CHEST : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_BOX_DROP_PICKABLE += OnItemCreate;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_BOX_DROP_PICKABLE -= OnItemCreate;
    }

    void OnItemCreate(Pickable pickable)
    {
        // Every pickable reported by the box-drop event gets a quantity multiplier of 2.
        pickable.num_mul = 2;
    }
}
public class Effect_UNIT_Show_Eng : UnitEffect
{
    FUI_TEXT_HINT text_hint;
    StringBuilder sb = new StringBuilder();
    public override void OnStart()
    {
        base.OnStart();
        sb.Clear();
        sb.Append(ConstData.ICON_ENG_DOCTOR);
        // Energy is cast to int and clamped to 0..max_eng before display. Energy 57.8 with a
        // maximum of 50 shows 50.
        sb.Append(Mathf.Clamp((int)STG.self.eng, 0, STG.self.max_eng.value));
        // The hint is attached to the target at its head position and shown in blue with its image
        // hidden.
        text_hint= FUI_TEXT_HINT.Create(ConstData.Wrap_Eng(sb.ToString()), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.BLUE, this.target, this.target.GetLocalBodyHead());
        text_hint.SetImgState(false);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // The one StringBuilder is cleared and rebuilt every frame, so no new builder is allocated
        // per update.
        sb.Clear();
        sb.Append(ConstData.ICON_ENG_DOCTOR);
        sb.Append(Mathf.Clamp((int)STG.self.eng, 0, STG.self.max_eng.value));
        text_hint.SetText(sb.ToString(), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.BLUE);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        // The null-conditional skips End when the hint was never created.
        text_hint?.End();
    }
}
public class Effect_UNIT_Smn_units : Effect_UNIT_Smn_Unit_Base
{
    float interval;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        // Interval defaults to 5 when the key is missing.
        interval = this.sd.main.GetAsFloat("interval", 5);
        effect= this.sd.main.GetAsString("effect");
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        this.timer += STG.game_delta_time;
        if (timer > interval)
        {
            timer -= interval;
            CreateUnit();
        }
        // Progress toward the next spawn, timer divided by interval (0..1), is shown on the
        // target's HP bar under the UNIT_SMN_UNITS key.
        this.target.hpbar.SetBar("UNIT_SMN_UNITS", timer / interval, null, "");
    }
}
public class Effect_HERO_REQUIRE : CmdEffect
{
    string hero_name;
    public override void OnStart()
    {
        base.OnStart();
        hero_name = this.sd.main.GetAsString("hero");
    }
    public override bool CanUse()
    {
        // Usable only while a hero exists, is alive, and has a command whose sd name equals the
        // configured hero name.
        if (STG.self.hero_unit && !STG.self.hero_unit.dead)
        {
            if (STG.self.hero_unit.cmd.sd.name == hero_name)
                return true;
        }
        return false;
    }
}
public class Effect_CMD_REQ_UNIT : CmdEffect
{
    string cmd_name;
    SD_Cmd cmd_req;
    public override void OnStart()
    {
        base.OnStart();
        cmd_name = this.sd.main.GetAsString("cmd");
        // If the named command is not in SDBase, cmd_req stays null and HasTech always passes.
        if (SDBase<SD_Cmd>.Has(cmd_name))
        {
            cmd_req = SDBase<SD_Cmd>.dic[cmd_name];
        }
    }
    public override bool HasTech()
    {
        if(cmd_req == null)
        {
            return true;
        }
        if (HasReq())
        {
            return true;
        }
        // On failure the command's tech_req_text is filled with the localized warning and the
        // required command's display name.
        cmd.tech_req_text = string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_cmd_req"), cmd_req.display_name);
        return false;
    }
    public bool HasReq()
    {
        // God debug mode skips the requirement.
        if (STG_Debug.mode_god)
            return true;
        int num = 0;
        if (STG.self.dic_cmd.ContainsKey(cmd_name))
        {
            // First counts units registered under the command itself. Only when there are none
            // does it fall back to scanning player units whose sd name equals the command's
            // linked_unit.
            num = STG.self.dic_cmd[cmd_name].reg_units.Count;//指令
        }
        if (num > 0)
            return true;
        foreach (STG_Unit unit in STG.self.unit_manager.player.Keys)
        {
            if (unit.sd.name == cmd_req.linked_unit)
            {
                num++;
            }
        }
        if (num > 0)
            return true;
        return false;
    }
}
public class Effect_CMD_REQ_SYSRES : CmdEffect
{
    string res_name;
    int res_num;
    public override void OnStart()
    {
        base.OnStart();
        res_name = this.sd.main.GetAsString("res");
        res_num = this.sd.main.GetAsInt("num");
    }
    public override bool HasTech()
    {
        float cur_res = 0;
        string res_display_name = "";
        // Only "ENG" is recognized, and it is compared against max_eng, not current energy. Any
        // other name leaves cur_res at 0, which passes only when res_num is 0 or less. With
        // res_num 100 and max_eng 80 the check fails.
        if (res_name == "ENG")
        {
            cur_res = STG.self.max_eng.value;
            res_display_name = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "eng");
        }

        if (cur_res >= res_num)
        {
            return true;
        }
        cmd.tech_req_text = string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_res_req"), res_num, res_display_name);
        return false;
    }
    /// <summary>
    /// Same test as HasTech, but without setting the requirement text.
    /// </summary>
    public override bool CanUse()
    {
        float cur_res=0;
        if (res_name == "ENG")
        {
            cur_res = STG.self.max_eng.value;
        }
        if (cur_res >= res_num)
            return true;
        else
        {
            return false;
        }
    }
}
public class Effect_UNIT_MARK_FOCUS_FIRE :UnitEffect
{
    GameObject fui;
    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnEnd()
    {
        base.OnEnd();
        Object.Destroy(this.fui);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // The marker is created lazily on the first update and again whenever fui becomes null,
        // for example after it is destroyed elsewhere.
        if (fui == null)
        {
            var prefab= Resources.Load<GameObject>("MARK_FOCUS_FIRE");
            // Parenting to the animation transform keeps the marker moving with the unit. The
            // world position is set to the body center once, at creation.
            this.fui = UnityEngine.Object.Instantiate(prefab, target.ani.transform);
            fui.transform.position = target.GetBodyCenter();
            this.fui.transform.localScale = Vector3.one * 0.7f;
        }
    }
}
public class Effect_HERO_REQUIRE_GENERAL : CmdEffect
{
    public override bool CanUse()
    {
        // Any living hero is enough, whatever its command.
        if (STG.self.hero_unit && !STG.self.hero_unit.dead)
        {
            return true;
        }
        return false;
    }
}
public class Effect_MOTHER_UNIT_REQ : CmdEffect
{
    string mother_cmd;
    bool show_mother_num;

    public override void OnStart()
    {
        base.OnStart();
        this.mother_cmd = this.sd.main.GetAsString("mother");
        this.show_mother_num = this.sd.main.GetAsBool("show_num", true);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (show_mother_num)
        {
            if (cmd.use_capacity)
            {
                // The count of units belonging to the mother command is shown in the capacity
                // counter, but only when show_num is on and the command uses capacity.
                this.cmd.capacity.value_left = GetMotherNum();
            }
        }
    }
    public int GetMotherNum()
    {
        int num = 0;

        if (STG.self.dic_cmd.TryGetValue(mother_cmd, out var source))
        {
            foreach(var u in STG.self.unit_manager.all.Keys)
            {
                // Matches units by command object identity with the mother command taken from
                // dic_cmd. An unknown mother name gives 0.
                if(u.cmd!=null && u.cmd == source)
                {
                    num++;
                }
            }
        }
        return num;
    }
    public override bool CanUse()
    {
        bool has_required_unit = false;
        // Same scan as GetMotherNum, but it stops at the first match.
        if (STG.self.dic_cmd.TryGetValue(mother_cmd, out var source))
        {
            foreach (var u in STG.self.unit_manager.all.Keys)
            {
                if (u.cmd != null && u.cmd == source)
                {
                    has_required_unit = true;
                    break;
                }
            }
        }
        return has_required_unit;
    }
}
public class Effect_ADD_UNIT_BUFF : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
        // The effect name is read from the command's sd, not from this effect's sd.
        string effect = cmd.sd.main.GetAsString("unit_effect", "");
        if (effect == "" || !SDBase<SD_Effect>.dic.ContainsKey(effect))
        {
            return;
        }
        cmd.EVENT_UNIT_CREATE += delegate (STG_Unit unit)
        {
            // Each unit later created by the command gets the named effect, with -1 passed as the
            // time argument.
            unit.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic[effect], null, -1f, false);
        };
    }
}
public class Effect_LIGHTENING_LINK : CmdEffect
{
    /// <summary>
    /// Maps each live unit of the command to the units it is linked to. RefreashLink keeps each
    /// list at two entries or fewer.
    /// </summary>
    Dictionary<STG_Unit, List<STG_Unit>> dic_unit_link;
    /// <summary>
    /// Each link is stored once, as (k1, k2). OnUpdate turns these pairs into attacks.
    /// </summary>
    List<KeyValuePair<STG_Unit, STG_Unit>> pairs;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        dic_unit_link = new Dictionary<STG_Unit, List<STG_Unit>>();
        pairs = new List<KeyValuePair<STG_Unit, STG_Unit>>();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += ReSet;
        this.cmd.EVENT_UNIT_CREATE += OnUnitCreate;
        this.cmd.EVENT_UNIT_DIE += OnUnitDie;

        // The timer starts at the reload value, so the first strike comes one full reload after
        // start.
        timer= cmd.weapon_main.reload.value;
    }

    public void ReSet()
    {
        // Empties the link table at level start. pairs is rebuilt only by the next RefreashLink.
        dic_unit_link.Clear();
    }
    public void OnUnitCreate(STG_Unit u)
    {
        // Dictionary.Add throws if the unit is already a key.
        this.dic_unit_link.Add(u, new List<STG_Unit>());
        RefreashLink();
    }
    public void OnUnitDie(STG_Unit u)
    {
        this.dic_unit_link.Remove(u);
        RefreashLink();
    }
    /// <summary>
    /// Links are rebuilt from scratch, but only when a unit is created or dies. Later movement does
    /// not change them.
    /// </summary>
    public void RefreashLink()
    {
        //清理带电记录
        foreach (var k in this.dic_unit_link.Keys)
        {
            this.dic_unit_link[k].Clear();
        }
        //可导电的单位现存
        this.pairs.Clear();
        //刷新带电配对
        foreach (var k1 in this.dic_unit_link.Keys)
        {
            foreach (var k2 in dic_unit_link.Keys)
            {
                // A unit stops looking for partners once it has two. Partners that already have
                // two are skipped.
                if (dic_unit_link[k1].Count >= 2)
                    break;

                if (k2 == k1) continue;
                if (dic_unit_link[k2].Count >= 2) continue;
                // Both lists are updated when a link forms, so this check stops the reverse pair
                // (k2, k1) from being added again.
                if (dic_unit_link[k1].Contains(k2)) continue;
                // Range comes from k1's attack range only. Pairing is greedy in dictionary
                // enumeration order, so which links form depends on that order.
                if (Vector2.Distance(k2.GetBodyCenter(), k1.GetBodyCenter()) <= k1.wp_data.attack_range.value)
                {
                    dic_unit_link[k1].Add(k2);
                    dic_unit_link[k2].Add(k1);
                    this.pairs.Add(new KeyValuePair<STG_Unit, STG_Unit>(k1, k2));
                }
            }
        }
    }
    
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer -= STG.game_delta_time;
        if (timer <= 0f)
        {
            timer = cmd.weapon_main.reload.value;
            foreach(var pair in pairs)
            {
                // On each reload, for every pair, the second unit makes its special attack on the
                // first.
                pair.Value.unit_ai.SpeicalAttack(pair.Key, null);
            }
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= ReSet;
        this.cmd.EVENT_UNIT_CREATE -= OnUnitCreate;
        this.cmd.EVENT_UNIT_DIE -= OnUnitDie;
    }
}
public class Effect_CMD_SW_UNIT_EFFECT_MANAGER : CmdEffect
{
    string effect;
    string fraction;
    string unit_type;
    float effect_time;
    bool stackable;

    List<Effect> effects = new List<global::Effect>();
    public override void OnStart()
    {
        base.OnStart();
        this.effect = this.sd.main.GetAsString("buff");
        // A time of -1 is used when none is configured.
        this.effect_time = this.sd.main.GetAsFloat("time", -1);
        this.stackable = this.sd.main.GetAsBool("stackable",false);
        this.fraction = this.sd.main.GetAsString("fraction");
        this.unit_type = this.sd.main.GetAsString("unit_type");
    }
    /// <summary>
    /// Applies the effect to every existing unit and to every unit created while active.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += AddEffectToUnit;
        foreach(var u in STG.self.unit_manager.all.Keys)
        {
            this.AddEffectToUnit(u);
        }
    }
    public override void Deactivate()
    {
        base.Deactivate();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= AddEffectToUnit;
        // Effects created here are only flagged tobedel, not removed at once. Null entries from
        // failed adds are skipped.
        foreach (var e in effects)
        {
            if (e!=null)
                e.tobedel = true;
        }
        this.effects.Clear();
    }

    public void AddEffectToUnit(STG_Unit u)
    {
        if (string.IsNullOrEmpty(effect))
            return;
        if (u == null)
            return;
        if (!string.IsNullOrEmpty(this.fraction))
        {
            // When a fraction filter is set, the unit's fraction must fit the parsed value.
            Fraction pass = ConstData.ParseFraction(this.fraction);
            if (!ConstData.FitFraction(pass,u.fraction))
            {
                return;
            }
        }
        // When a unit type filter is set and is not "ALL", it must equal the text of the unit's
        // unit_type enum value.
        if (!string.IsNullOrEmpty(this.unit_type)&& this.unit_type != "ALL")
        {
            if(this.unit_type != u.sd.unit_type.ToString())
            {
                return;
            }
        }
        // The resulting effect is kept in effects so Deactivate can remove it. The command is
        // passed as the last argument.
        this.effects.Add(u.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[effect],null,1,effect_time,this.stackable,this.cmd));
    }
}
/// <summary>
/// Adds no behaviour beyond CmdEffect.
/// </summary>
public class Effect_CMD_ELITE_EFFECT : CmdEffect
{

}

public class Effect_CMD_Kill_To_Eng : CmdEffect
{
    float add_eng;
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += OnKill;
        add_eng = this.sd.main.GetAsFloat("add_eng");
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED -= OnKill;
    }

    public void OnKill(STG_Unit attacker, STG_Unit vitim)
    {
        if (vitim != null)
        {
            // Only victims with a negative max_life_time grant energy. The victim's fraction is
            // not checked.
            if (vitim.max_life_time < 0)
            {
                STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), vitim.transform.position, () => {
                    // Energy is added when the fly icon's callback runs, not at the moment of the
                    // kill.
                    STG.self.eng += add_eng;
                });
            }
        }
    }
}

public class Effect_CMD_Trigger_Skill : CmdEffect
{
    EqCmd trigger_skill;
    string skill_name;
    Vector2 skill_pos;

    public override void OnStart()
    {
        base.OnStart();
        skill_name = this.sd.main.GetAsString("skill");
        // Resolves the command to trigger once, at start, from STG.self.dic_cmd.
        trigger_skill = STG.self.dic_cmd[skill_name];
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_CAST += OnFormalCast;
        cmd.EVENT_SKILL_CAST+= OnCast;
    }
    public void OnFormalCast(EqCmd trigger_cmd, Vector3 wpos)
    {
        //要触发的技能不是当前释放正式释放的技能
        if (this.cmd != trigger_cmd)
        {
            return;
        }
        if(this.cmd== trigger_skill)
        {
            return;
        }
        // Stores the world position of this command's formal cast; the z component is dropped.
        // OnCast relies on this event coming before EVENT_SKILL_CAST, or it uses the previous
        // (initially zero) position.
        this.skill_pos = wpos;
    }
    public void OnCast(Vector2 pos)
    {
        // Skipped when the triggered skill is this command itself, which keeps it from triggering
        // itself.
        if (this.cmd == trigger_skill)
        {
            return;
        }
        //指令可能所有单位死亡而无法创建
        trigger_skill?.CastCMD_Single(skill_pos);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_CAST -= OnFormalCast;
        this.cmd.EVENT_SKILL_CAST -= OnCast;
    }
}
public class Effect_CMD_Icon_Unit_Change : CmdEffect
{
    int main_ind;
    int smn_ind;
    public override void OnStart()
    {
        base.OnStart();
        // Defaults: main index -1, summon index 1.
        this.main_ind = this.sd.main.GetAsInt("main", -1);
        this.smn_ind = this.sd.main.GetAsInt("smn",1);
        UpdateIconIndex();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateIconIndex();
    }
    void UpdateIconIndex()
    {
        if(cmd.reg_units.Count > 0)
        {
            // Compares the sd of the first registered unit with unit_main. With no registered
            // units the icon keeps its last index.
            if (cmd.unit_main.sd == cmd.reg_units[0].sd)
            {
                cmd.icon_index = main_ind;
            }
            else
            {
                cmd.icon_index = smn_ind;
            }
        }
    }
}
public class Effect_CMD_Icon_Hero_Unit : CmdEffect
{
    int main_ind;
    int smn_ind;
    public override void OnStart()
    {
        base.OnStart();
        this.main_ind = this.sd.main.GetAsInt("main", -1);
        this.smn_ind = this.sd.main.GetAsInt("smn", 1);
        UpdateIconIndex();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateIconIndex();
    }
    void UpdateIconIndex()
    {
        if (STG.self != null&&STG.self.hero_unit!=null)
        {
            // Summon icon when the command's summoned unit has the hero's sd. Nothing changes
            // while there is no hero.
            if (cmd.unit_smn.sd == STG.self.hero_unit.sd)
            {
                cmd.icon_index = smn_ind;
            }
            else
            {
                cmd.icon_index = main_ind;
            }
        }
    }
}
public class Effect_CMD_Icon_Capacity : CmdEffect
{
    int num;
    public override void OnStart()
    {
        base.OnStart();
        this.num = this.sd.main.GetAsInt("num",2);
        UpdateIconIndex();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateIconIndex();
    }
    void UpdateIconIndex()
    {
        if (cmd.use_capacity)
        {
            float per = cmd.capacity.value_left / cmd.capacity.value_max.value;
            // Icon index grows as capacity empties. With num 2 and a maximum of 4: 4 left gives 0,
            // 3 left gives (int)0.5 = 0, 1 left gives (int)1.5 = 1, and 0 left gives 2.
            int ind = (int)(num - num * per);
            cmd.icon_index = ind;
        }
    }
}
public class Effect_CMD_Show_Reinforce_Num : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        int num = 0;
        if (STG.self != null)
        {
            foreach (var u in STG.self.unit_manager.all.Keys)
            {
                // Counts stationed units across every unit the manager holds, regardless of
                // fraction, and overwrites the capacity display each frame.
                if (u.stationed)
                    num++;
            }
        }
        cmd.capacity.value_left = num;
    }
    public override void OnEnd()
    {
        base.OnEnd();
    }
}
public class Effect_CMD_Show_Hurt_Num : CmdEffect
{
    float hp_percent;
    public override void OnStart()
    {
        base.OnStart();
        hp_percent = this.sd.main.GetAsFloat("hp_percent",0.4f);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        int num = 0;
        if (STG.self != null)
        {
            foreach (var u in STG.self.command.units)
            {
                if (u == null)
                    continue;
                // The hero is left out. Units at or below hp_percent (default 0.4) of their HP are
                // counted.
                if (u == STG.self.hero_unit)
                    continue;
                if (u.cur_hp_percent <= hp_percent)
                    num++;
            }
        }
        cmd.capacity.value_left = num;
    }
}
public class Effect_CMD_Cost_All_Res : CmdEffect
{
    public  string res_type;
    public  float max_cost;

    SuperMod<float> res_mod;
    public override void OnStart()
    {
        base.OnStart();
        this.res_type = this.sd.main.GetAsString("res", "eng");
        this.max_cost = this.sd.main.GetAsFloat("max_cost");

        switch (res_type)
        {
            case "eng":
                // A SET mod at 0 takes over the cost. OnUpdate then rewrites its value every
                // frame.
                res_mod = cmd.cost_eng.CreateMod(ModAction.SET, 0, this.mods);
                break;
            case "ammo":
                res_mod = cmd.cost_ammo.CreateMod(ModAction.SET, 0, this.mods);
                break;
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (STG.self == null)
            return;
        switch (res_type)
        {
            case "eng":
                // Cost becomes the smaller of max_cost and the current stock. With max_cost 50 and
                // 30 energy, the cost is 30.
                res_mod.mod_value = Mathf.Min(max_cost, STG.self.eng);
                break;
            case "ammo":
                res_mod.mod_value = Mathf.Min(max_cost, STG.self.ammo);
                break;
        }
        // Marks the modified value dirty so the cost is computed again with the new mod value.
        res_mod.cv.dirty = true;
    }

    public override bool CanUse()
    {
        // With nothing to spend the cost is 0, and the command is refused.
        if (res_mod.mod_value == 0)
            return false;
        return base.CanUse();
    }
}
public class Effect_CMD_S_BATTALION_GRENADE : CmdEffect
{
    SuperMod<float> res_mod;
    public override void OnStart()
    {
        base.OnStart();
        res_mod = cmd.cost_ammo.CreateMod(ModAction.SET, 0, this.mods);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (STG.self == null)
            return;
        // Ammo cost equals the smaller of the command's unit count and current ammo. Five units
        // with 3 ammo cost 3.
        res_mod.mod_value = Mathf.Min((float)STG.self.command.units.Count, STG.self.ammo);
        res_mod.cv.dirty = true;
    }
    public override bool CanUse()
    {
        // Needs at least one unit and one ammo.
        if (res_mod.mod_value < 1)
            return false;
        return base.CanUse();
    }
}
public class Effect_CMD_S_BATTALION_GRENADE_COUNTER : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (STG.self == null)
            return;
        // Shows how many throws will happen: the unit count, capped by the command's repeat_num
        // value.
        float num = Mathf.Min((float)STG.self.command.units.Count, cmd.Get<float>("repeat_num").value);
        this.cmd.capacity.value_left = num;
    }
}
public class Effect_CMD_First_Unit_Gift:CmdEffect
{
    string gift_cmd;
    int num;
    public override void OnStart()
    {
        base.OnStart();
        gift_cmd = this.sd.main.GetAsString("gift_cmd");
        num = this.sd.main.GetAsInt("num", 1);
        this.cmd.EVENT_UNIT_CREATE += OnUnitCreate;
    }
    void OnUnitCreate(STG_Unit u)
    {
        // Detaches itself on the first created unit, so the gift is given at most once, even when
        // gift_cmd is unknown.
        this.cmd.EVENT_UNIT_CREATE -= OnUnitCreate;
        if (STG.self.dic_cmd.ContainsKey(gift_cmd))
        {
            for (int i = 0; i < num; i++)
            {
                // Gift units are placed one unit below the first unit, plus a random offset of up
                // to 2, and are stationed.
                var unit = STG_Unit.CreateUnitWithCMD(STG.self.dic_cmd[gift_cmd], Fraction.PLAYER, u.transform.position+Vector3.down+(Vector3)UnityEngine.Random.insideUnitCircle*2);
                unit.SetAsStationed(0);
            }
        }
    }
}
