/*
 * Applies one SD_Cmd_Up upgrade to an attached EqCmd and can undo it. Attach sets the target, and
 * Activate runs up to three parsed entries once. Each entry either modifies a value on the
 * command, its units or its weapons, recording the returned SuperMod, or adds an Effect to the
 * command's effect host, recording that Effect. Deactivate removes every recorded mod and effect
 * and clears the records, so Activate can apply them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdUpgrade
{
    public SD_Cmd_Up sd_upgrade;
    public EqCmd cmd;
    /// <summary>
    /// Guards against applying the upgrade twice or removing it twice.
    /// </summary>
    public bool active = false;
    /// <summary>
    /// Together with sms, records exactly what DoEffects applied, so Deactivate can undo only those
    /// changes.
    /// </summary>
    List<Effect> effects = new List<Effect>();
    List<SuperMod> sms = new List<SuperMod>();
    public CmdUpgrade(SD_Cmd_Up sd)
    {
        sd_upgrade = sd;
    }

    public void Attach(EqCmd eq_)
    {
        cmd = eq_;
    }
    /// <summary>
    /// Does nothing before Attach or while already active. The flag is set before the effects run.
    /// </summary>
    public void Activate()
    {
        if (cmd == null)
        {
            return;
        }
        if (active)
        {
            return;
        }
        active = true;
        DoEffects();
    }

    /// <summary>
    /// Processes po_effect1 to po_effect3 in order, skipping null entries. It has no active check
    /// of its own, so a direct call on an active upgrade applies and records the effects again.
    /// </summary>
    public void DoEffects()
    {
        if(sd_upgrade.po_effect1 != null)
        {
            DoWithPO(sd_upgrade.po_effect1);
        }
        if (sd_upgrade.po_effect2 != null)
        {
            DoWithPO(sd_upgrade.po_effect2);
        }
        if (sd_upgrade.po_effect3 != null)
        {
            DoWithPO(sd_upgrade.po_effect3);
        }
    }
    /// <summary>
    /// Removes mods first, then effects. Null records are skipped, and both record lists are
    /// emptied.
    /// </summary>
    public void Deactivate()
    {
        if (cmd == null)
        {
            return;
        }
        if (!active)
        {
            return;
        }
        active = false;
        foreach (SuperMod sm in sms)
        {
            if (sm != null)
            {
               // Each SuperMod is removed from the value it modified, reached through sm.cv.
               sm.cv.RemoveMod(sm);
            }
        }
        sms.Clear();

        foreach (Effect ef in effects)
        {
            if (ef != null)
            {
                Debug.LogFormat("Mod remove {0}", ef.sd.name);
                ef.host.RemoveEffect(ef);
            }
        }
        effects.Clear();
    }


    /// <summary>
    /// po.name picks the action: V modifies a value and E adds an effect. po.object_value picks the
    /// target. A missing main unit, weapon, summon unit or summon weapon is skipped silently, and
    /// unknown names or targets do nothing.
    /// </summary>
    void DoWithPO(ParsableObject po)
    {
        switch(po.name)
        {
            case "V":
                if(po.object_value == "UNIT")
                {
                    if(cmd.unit_main != null)
                    {
                        ApplyValue(cmd.unit_main, po);
                    }
                }
                else if (po.object_value == "EQ")
                {
                    ApplyValue(cmd, po);
                }
                else if (po.object_value == "WP")
                {
                    if (cmd.weapon_main != null)
                    {
                        ApplyValue(cmd.weapon_main, po);
                    }
                }
                else if(po.object_value == "UNIT_SMN")
                {
                    if(cmd.unit_smn != null)
                    {
                        ApplyValue(cmd.unit_smn, po);
                    }
                }
                else if (po.object_value == "WP_SMN")
                {
                    if (cmd.weapon_smn != null)
                    {
                        ApplyValue(cmd.weapon_smn, po);
                    }
                }
                else if(po.object_value == "CHANGE_WP")
                {
                    if(cmd.weapon_main == null)
                    {
                        cmd.weapon_main = new WeaponData();
                    }
                    cmd.weapon_main.Init();
                    cmd.weapon_main.SetData(SDBase<SD_Weapon>.dic[po.GetAsString("sd","")]);
                    cmd.weapon_main.cmd = cmd;
                }
                break;
            case "E":
                if(po.object_value == "EQ")
                {
                    CastEffect(cmd.effect_host, po);
                }
                else if(po.object_value == "UNIT")
                {
                    CastUnitEffectCaster(cmd.effect_host, po);
                }
                else if(po.object_value == "UNIT_SMN")
                {
                    CastUnitSMNEffectCaster(cmd.effect_host, po);
                }
                else if(po.object_value == "TARGET")
                {
                    CastUnitTargetEffectCaster(cmd.effect_host, po);
                }
                break;

        }
    }

    /// <summary>
    /// Only a non-null SuperMod is recorded; a null result leaves nothing to undo.
    /// </summary>
    void ApplyValue(SuperObject so, ParsableObject po)
    {
        SuperMod sm = so.AppleValueWithPO(po);
        if (sm != null)
        {
            sms.Add(sm);
            Debug.Log("MOD: successfuly mod the value");

        }
    }

    /// <summary>
    /// Skips silently when the effect name is not registered. Otherwise the effect added for this
    /// command is recorded.
    /// </summary>
    void CastEffect(EffectHost host, ParsableObject po)
    {
        string name = po.GetAsString("eff", "");
        if (!SDBase<SD_Effect>.Has(name, true))
        {
            return;
        }
        SD_Effect sd = SDBase<SD_Effect>.dic[name];
        Effect eff = host.AddCmdEffect(sd, cmd, true);
        effects.Add(eff);
    }

    /// <summary>
    /// Adds a fixed caster effect and sets the unit effect it applies and its time, which defaults
    /// to -1 when absent. The result of the as-cast is used unchecked, so the registered effect
    /// must be of this type.
    /// </summary>
    void CastUnitEffectCaster(EffectHost host, ParsableObject po)
    {
        string sd_name = "Cmd_UNIT_EFFECT_CASTER";
        SD_Effect sd = SDBase<SD_Effect>.dic[sd_name];
        Effect_CMD_UNIT_EFFECT_CASTER eff = host.AddCmdEffect(sd, cmd, true) as Effect_CMD_UNIT_EFFECT_CASTER;
        eff.unit_eff_name = po.GetAsString("eff", "");
        eff.unit_eff_time= po.GetAsFloat("time",-1);
        effects.Add(eff);
    }

    /// <summary>
    /// Same pattern as CastUnitEffectCaster, using the summon-unit caster effect.
    /// </summary>
    void CastUnitSMNEffectCaster(EffectHost host, ParsableObject po)
    {
        string sd_name = "Cmd_UNIT_SMN_EFFECT_CASTER";
        SD_Effect sd = SDBase<SD_Effect>.dic[sd_name];
        Effect_CMD_UNIT_SMN_EFFECT_CASTER eff = host.AddCmdEffect(sd, cmd, true) as Effect_CMD_UNIT_SMN_EFFECT_CASTER;
        eff.unit_eff_name = po.GetAsString("eff", "");
        eff.unit_eff_time = po.GetAsFloat("time", -1);
        effects.Add(eff);
    }

    /// <summary>
    /// Same pattern again; the registered target caster effect must be an
    /// Effect_CMD_SKILL_TARGET_CASTER.
    /// </summary>
    void CastUnitTargetEffectCaster(EffectHost host, ParsableObject po)
    {
        string sd_name = "Cmd_UNIT_TARGET_EFFECT_CASTER";
        SD_Effect sd = SDBase<SD_Effect>.dic[sd_name];
        Effect_CMD_SKILL_TARGET_CASTER eff = host.AddCmdEffect(sd, cmd, true) as Effect_CMD_SKILL_TARGET_CASTER;
        eff.unit_eff_name = po.GetAsString("eff", "");
        eff.unit_eff_time = po.GetAsFloat("time", -1);
        effects.Add(eff);
    }
}
