/*
 * When the target dies, plays a visual at its body and damages every unit found within 0.5 on the
 * layer mask taken from the target's fraction. The effect then flags itself for removal, and OnEnd
 * unsubscribes the die handler. A linked command's buff_level_B replaces the damage.
 */
using UnityEngine;

public class Effect_FIRE_BAT_SPARK_BUFF : Effect_UNIT_Buff_Client
{
    float damage;
    float explode_rate;
    string vfx;
    public override void OnStart()
    {
        base.OnStart();
        damage = sd.main.GetAsFloat("damage", 0f);
        explode_rate = sd.main.GetAsFloat("explode_rate", 0f);
        vfx = sd.main.GetAsString("vfx", "");
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {
                this.explode_rate = link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                this.damage = link_cmd.Get<float>("buff_level_B").value ;
            }
        }
        target.EVENT_Die += OnDie;
    }

    public void OnDie(STG_Unit vitim)
    {
        VEffect.CreateAtPos(vfx, target.GetBodyCenter());
        this.tobedel = true;
        int laydmask = ConstData.GetLayerMask(target.fraction);
        var list = Physics2D.OverlapCircleAll(target.transform.position, 0.5f, laydmask);
        for (int j = 0; j < list.Length; j++)
        {
            var unit = list[j].GetComponent<STG_Unit>();
            // Colliders without an STG_Unit component are skipped.
            if (unit == null) continue;
            STG.self.Damage(null, unit, damage);
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }
}
