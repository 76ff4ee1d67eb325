/*
 * When the target unit dies, fires the weapon named by the "wp" key at its position with no owner,
 * optionally shaking the screen there first. An unknown weapon name does nothing.
 */
using UnityEngine;

public class Effect_DIE_WP : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }
    private void OnDie(STG_Unit unit)
    {
        var name = sd.main.GetAsString("wp", "");
        if (!SD_Weapon.Has(name)) return;
        if (sd.main.Has("use_shake"))
        {
            STG.self.ShakeScreen(target.transform.position, 1, 0.1f);
        }
        SD_Weapon.dic[name].TriggerAt(null, target.transform.position, 1);
    }
}
