/*
 * Summons units for the action chain. Call settles the spawn point, the count and the lifetime,
 * then calls DoCreateUnit once per unit. DoCreateUnit picks the unit definition and routes
 * creation through TryDropFX, which either creates the unit at once or schedules a drop pod that
 * creates it afterwards. The new unit goes to OnUnitCreated, which applies lifetime, command
 * registration, activation and an effect, then continues the chain with that unit as target.
 * Subclasses override DoCreateUnit.
 */
using UnityEngine;
using System;

public class WeaponActionSMN : WeaponAction
{
    protected string unit_name;
    float life_time;
    int num;
    float rd_offset;
    bool with_drop;
    string drop_fx;
    bool play_activate;
    bool smn_target_unit;
    bool use_attacker_pos;

    bool no_stop;
    bool command;
    bool adjust_pos;
    float delay;
    /// <summary>
    /// NONE is resolved on first creation to the attacker's fraction, or to PLAYER without an
    /// attacker, and the resolved value stays in the field.
    /// </summary>
    Fraction final_fraction;
    string effect;
    //get bool "progress" to spend the summon time progressbar
    bool with_progress;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        this.unit_name = parseObj.ObjValueAsString();
        this.life_time = parseObj.GetAsFloat("life", 0);
        this.num = parseObj.GetAsInt("num", -1);
        this.rd_offset = parseObj.GetAsFloat("rd_offset", 0);
        this.with_drop = parseObj.GetAsBool("drop", false);
        this.drop_fx = parseObj.GetAsString("drop_fx", "");
        this.delay = parseObj.GetAsFloat("delay", 1);
        this.command = parseObj.GetAsBool("command", true);
        this.play_activate = parseObj.GetAsBool("play_activate", false);
        this.smn_target_unit = parseObj.GetAsBool("smn_target_unit", false);
        this.use_attacker_pos = parseObj.GetAsBool("use_attacker_pos", false);
        this.final_fraction = parseObj.GetAsFraction("fraction", Fraction.NONE);
        //effect to be transferred to summoned unit
        this.effect = parseObj.GetAsString("effect", "");
        this.no_stop = parseObj.GetAsBool("no_stop", true);
        this.adjust_pos = parseObj.GetAsBool("adjust_pos", true);
        with_progress = parseObj.GetAsBool("progress", false);
    }

    public override void Call()
    {
        // SP_MAC_SMALL is replaced by one of three equally weighted machine units with the small
        // machine drop pod. The choice is written into unit_name.
        if (unit_name == "SP_MAC_SMALL")
        {
            var wl = new WeightedList<string>();
            wl.Add("T_MAC_ROCKET_SMALL", 1f);
            wl.Add("T_MAC_PIERCE_SMALL", 1f);
            wl.Add("T_MAC_SHOCK_SMALL", 1f);
            var random_name = wl.Get();
            unit_name = random_name;
            drop_fx = "U_DROPPOD_MACHINE_S";
        }

        // A target's body centre overrides tar_pos, and use_attacker_pos overrides both.
        if (target)
        {
            tar_pos = target.GetBodyCenter();
        }
        if (use_attacker_pos)
        {
            tar_pos = attacker.GetBodyCenter();
        }

        // A num of -1 takes the count from the command's smn_num, truncated, or 1 without a
        // command. The field is overwritten, so this runs once.
        if (num == -1)
        {
            if (wp_data.cmd != null)
            {
                num = (int)wp_data.cmd.Get<float>("smn_num").value;
            }
            else
            {
                num = 1;
            }

        }
        //with player defined life_time for smnee.
        if (wp_data != null)
        {
            // A smn_life of -1 keeps the parsed life value.
            if (wp_data.HasValue("smn_life"))
            {
                float value = wp_data.Get<float>("smn_life").value;
                if (value != -1) { life_time = value; }
            }
        }

        for (int i = 0; i < num; i++)
        {
            // Offsets accumulate, so each unit's point moves from the previous one. With rd_offset
            // 1 the third point can be up to 3 units from the start, and GetTarPos adds a further
            // offset.
            tar_pos += (Vector3)UnityEngine.Random.insideUnitCircle * rd_offset;
            DoCreateUnit(tar_pos);
        }
    }

    /// <summary>
    /// Settles the fraction, then creates the unit through TryDropFX, which calls back with the
    /// final world position.
    /// </summary>
    protected virtual void DoCreateUnit(Vector2 tar_pos)
    {
        // For skill commands the pop cost is subtracted here. TryDropFX adds it back on the
        // drop-pod path, so the net change is zero there and a decrease otherwise.
        if(this.wp_data!=null && this.wp_data.cmd is EqCmd_SKILL)
        {
            STG.self.unit_manager.temp_unit_pop -= (int)wp_data.cmd.pop_cost.value;
        }
        if(final_fraction == Fraction.NONE)
        {
            if(attacker != null)
            {
                final_fraction = attacker.fraction;
            }
            else
            {
                final_fraction = Fraction.PLAYER;
            }
        }

        SD_UNIT suu;
        // The definition is chosen in this order: the named unit if it exists, then the target's
        // own definition when smn_target_unit is set, then the command's summon unit.
        if (SDBase<SD_UNIT>.Has(unit_name))
        {
            suu = SDBase<SD_UNIT>.dic[unit_name];
            TryDropFX(suu, (wpos) => { OnUnitCreated(STG_Unit.CreateUnit(suu, final_fraction, wpos)); });
        }
        else if (smn_target_unit)
        {
            suu = target.sd;
            TryDropFX(suu, (wpos) => { OnUnitCreated(STG_Unit.CreateUnit(suu, final_fraction, wpos)); });
        }
        else
        {
            suu = wp_data.cmd.unit_smn.sd;
            // With progress, the command's building is placed at the spawn cell through a build
            // process that is given OnUnitCreated to call.
            if (with_progress)
            {
                TryDropFX(suu, (wpos) =>
                {
                    STG.self.BuildBDWithProcess(suu.name, STG.toGrid(wpos), final_fraction, wp_data.cmd, OnUnitCreated);
                });
            }
            else
            {
                TryDropFX(suu, (wpos) => { OnUnitCreated(STG_Unit.CreateUnitAsSMN(wp_data.cmd, final_fraction, wpos)); });
            }
        }
    }

    /// <summary>
    /// Returns the definition that DoCreateUnit would pick, using the same order, without creating
    /// anything.
    /// </summary>
    protected SD_UNIT GetUnit()
    {
        SD_UNIT suu;
        if (SDBase<SD_UNIT>.Has(unit_name))
        {
            suu = SDBase<SD_UNIT>.dic[unit_name];
        }
        else if (smn_target_unit)
        {
            suu = target.sd;
        }
        else
        {
            suu = wp_data.cmd.unit_smn.sd;
        }
        return suu;
    }

    protected void TryDropFX(SD_UNIT u, Action<Vector2> callback)
    {
        // The spawn point is taken from the tar_pos field and computed once, before any pod effect
        // plays.
        Vector2 unit_tar_pos = GetTarPos(tar_pos, u);
        if (with_drop)
        {
            string fx = "U_DROPPOD_S";
            if (drop_fx != "") { fx = drop_fx; }
            if(this.wp_data!=null && this.wp_data.cmd is EqCmd_SKILL)
            {
                STG.self.unit_manager.temp_unit_pop += (int)wp_data.cmd.pop_cost.value;
            }
            Inctor2 final_grid = STG.toGrid(unit_tar_pos);
            // The landing tile is flagged temp_occupied while the pod runs. The handler that
            // clears the flag is appended to the callback, so it runs after the creation handler.
            if (STG.self.map_manager.dic_tiles.ContainsKey(final_grid))
            {
                STG.self.map_manager.dic_tiles[final_grid].temp_occupied = true;
                callback += (Vector2 wpos)=>
                {
                    STG.self.map_manager.dic_tiles[final_grid].temp_occupied = false;
                };
            }
            // The callback runs through the pod effect, which is given the parsed delay (default
            // 1) and uses U_DROPPOD_S unless drop_fx names another effect.
            STG.self.DoUnitCreateFX(unit_tar_pos, callback, fx, delay);
        }
        else
        {
            if (callback != null) { callback(unit_tar_pos); }
        }
    }

    //Callback after the unit have been created
    protected void OnUnitCreated(STG_Unit bo)
    {
        // A positive life sets both the maximum and current lifetime, and zero leaves the unit's
        // own values.
        if (life_time > 0)
        {
            bo.max_life_time = life_time;
            bo.life_time = life_time;
        }
        //Command controll
        if (command && bo.fraction == Fraction.PLAYER)
        {
            //command units in STG level, uncontrolled units which spawned later will be excluded
            if (bo.sd.unit_type == UNIT_TYPE.TROOP)
            {
                // Only player TROOP units are registered, and only when command is set.
                STG.self.command.RegUnit(bo);
            }
        }
        if (play_activate) { bo.DoActivate(null); }
        if (string.IsNullOrEmpty(effect)) { }
        else
        {
            bo.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[effect], attacker, 1, -1);
        }
        // With no_stop (default true), the chain continues once per created unit with that unit as
        // target.
        if (no_stop) { sd.Next(this, attacker, bo, from_pos, tar_pos, base_damage); }
    }

    protected Vector2 GetTarPos(Vector2 wpos, SD_UNIT unit)
    {
        Vector2 adjusted_position;
        adjusted_position = wpos;
        // This offset is drawn independently of the offset applied in Call.
        adjusted_position += UnityEngine.Random.insideUnitCircle * rd_offset;
        if (adjust_pos)
        {
            // Buildings snap to a buildable spot of their size found around the cell. When none is
            // found, the offset point is used.
            if (unit.unit_type == UNIT_TYPE.BD)
            {
                Inctor2 grid = STG.toGrid(adjusted_position);
                Inctor2? breath_grid = STG.self.map_manager.BreathBuildable(grid, unit.bd_size);
                if (breath_grid != null)
                {
                    Vector3 target = breath_grid.Value.toVector();
                    return target;
                }
            }
        }
        return adjusted_position;
    }
}
