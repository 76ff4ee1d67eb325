/*
 * Turns damage taken during an attack into attack power. The attack mod starts inactive. When an
 * attack begins, the mod is zeroed and activated and the unit stops moving. Hits in that window
 * are added to the mod and cancelled. When the attack ends, the mod is deactivated and movement
 * restored. OnEnd removes the mod and re-enables movement if an attack was still running.
 */
using UnityEngine;

public class Effect_UNIT_DAMAGE_ABSORB : UnitEffect
{
    SuperMod<float> atk_mod;
    string vfx;
    string hit_vfx;

    VEffect veff;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_ATTACK += OnAttackStart;
        target.EVENT_ATK_END += OnAttackEnd;
        target.EVENT_HURT_BEFORE += OnHurt;
        atk_mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0);
        atk_mod.active = false;
        vfx = sd.main.GetAsString("vfx", "");
        hit_vfx = sd.main.GetAsString("hit_vfx", "");
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATTACK -= OnAttackStart;
        target.EVENT_ATK_END -= OnAttackEnd;
        target.EVENT_HURT_BEFORE -= OnHurt;
        if (atk_mod.active)
        {
            target.move?.EnableMove();
        }
        atk_mod.cv.RemoveMod(atk_mod);
        veff?.End();
    }

    public void OnHurt(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
    {
        if (atk_mod.active)
        {
            // For example, hits of 30 and 20 during one attack add 50 attack, and each of them
            // deals 0.
            atk_mod.mod_value += damage;
            Debug.Log("add_dam:" + damage + " total:" + atk_mod.mod_value);
            atk_mod.cv.dirty = true;
            if (!string.IsNullOrEmpty(hit_vfx))
            {
                VEffect.CreateAtUnit(hit_vfx, target);
            }
            // Setting the ref damage to 0 cancels the hit for the target.
            damage = 0;
        }
    }
    public void OnAttackStart()
    {
        atk_mod.active = true;
        // Resetting to 0 means absorbed damage boosts only the current attack.
        atk_mod.mod_value = 0;
        atk_mod.cv.dirty = true;
        target.move?.DisableMove();
        if (!string.IsNullOrEmpty(vfx))
        {
            veff = VEffect.CreateAtPos(vfx, target.transform.position);
        }
    }

    public void OnAttackEnd()
    {
        target.move?.EnableMove();
        atk_mod.active = false;
        atk_mod.cv.dirty = true;
        veff?.End();
    }
}
