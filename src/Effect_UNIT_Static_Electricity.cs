/*
 * Gives each non-persistent hit on the target a chance to deal extra damage to the victim and play
 * a hit effect, with both chance and damage growing with layer.
 */
using UnityEngine;

//每次伤害有概率受到额外伤害
public class Effect_UNIT_Static_Electricity : UnitEffect
{
    public float damage;
    public float probability; //发生概率，0-1

    private const float LAYER_DAMAGE = 50f;
    private const float LAYER_PR = 0.2f;
    private string vfx;

    public override void OnStart()
    {
        base.OnStart();
        damage = sd.main.GetAsFloat("dam", LAYER_DAMAGE);
        probability = sd.main.GetAsFloat("pr", LAYER_PR);
        vfx = sd.main.GetAsString("vfx", "DB_Elec_TARGET_HIT");

        target.EVENT_Hurt += OnDam;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Hurt -= OnDam;
    }

    /// <summary>
    /// 当存在攻击者时才会触发
    /// </summary>
    /// <param name="vitim"></param>
    /// <param name="attacker"></param>
    /// <param name="persistent"></param>
    public void OnDam(STG_Unit vitim, STG_Unit attacker, bool persistent)
    {
        if(persistent == true)
        {
            return;
        }

        //触发额外的一次伤害
        if(Random.value < probability + layer * LAYER_PR)
        {
            vitim.OnDam(damage + LAYER_DAMAGE * layer);
            STG.self.GetFloatText().Show(damage.ToString(), target.GetBodyCenter() + Random.insideUnitCircle * 0.5f, 0.8f);
            VEffect.CreateAtUnit(vfx, vitim);
        }
    }
}
