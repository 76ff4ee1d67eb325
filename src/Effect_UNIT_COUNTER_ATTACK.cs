/*
 * Lets the target strike back while it is attacking. Starting an attack subscribes the hurt
 * handler and spawns the optional visual, and ending the attack undoes both. Any hit taken in
 * between fires the wp_counter weapon at the attacker from the target's body center.
 */
using UnityEngine;

public class Effect_UNIT_COUNTER_ATTACK : UnitEffect
{
    string vfx;
    string counter_line;
    string wp_counter;

    VEffect veffect;

    public override void OnStart()
    {
        base.OnStart();
        this.vfx = sd.main.GetAsString("vfx", "");
        this.counter_line = sd.main.GetAsString("line_vfx", "");
        this.wp_counter = sd.main.GetAsString("wp_counter", "");
        target.EVENT_ATTACK += OnAttackStart;
        target.EVENT_ATK_END += OnAttackEnd;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATTACK -= OnAttackStart;
        target.EVENT_ATK_END -= OnAttackEnd;
        // Also dropped here in case the effect ends mid-attack, before OnAttackEnd has run.
        target.EVENT_Hurt -= OnHurt;
        this.veffect?.End();
    }

    public void OnAttackStart()
    {
        target.EVENT_Hurt += OnHurt;
        if (!string.IsNullOrEmpty(vfx))
        {
            veffect = VEffect.CreateAtUnit(vfx, target);
        }
    }

    public void OnAttackEnd()
    {
        target.EVENT_Hurt -= OnHurt;
        veffect?.End();
    }

    public void OnHurt(STG_Unit self, STG_Unit attacker, bool is_p)
    {
        SD_Weapon wp = SDBase<SD_Weapon>.dic[wp_counter];
        wp.TriggerAt(attacker, target.GetBodyCenter());
    }
}
