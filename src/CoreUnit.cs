/*
 * Core unit tied to the stage's shared GHP pool, with reduced_hp tracking max HP minus
 * STG.self.ghp on every update. Each counted hit plays a hit effect and raises the lose-GHP event.
 * It may also fire a counterattack weapon at a living attacker in range, and it pays metal equal
 * to triple the damage, rounded up.
 */
using UnityEngine;

public class CoreUnit : STG_Unit
{
    WeaponData wpd;
    float counter_distance;
    float last_per_conter_time;
    public override void InitData()
    {
        base.InitData();
        wpd=new WeaponData();
        wpd.Init();
        wpd.SetData(SDBase<SD_Weapon>.dic["GHP_CUNTER_ATTACK"]);
        // With no counter_distance entry the range is float.MaxValue, so an attacker at any
        // distance qualifies.
        counter_distance=sd.main.GetAsFloat("counter_distance",float.MaxValue);
        if (STG.level_data.cpscript!=null)
        {
            unit_data.max_hp.SetDefaultValue(STG.level_data.cpscript.ghp_max);
        }
        reduced_hp=unit_data.max_hp.value-STG.self.ghp;
        is_core_unit=true;
    }
    public override bool OnDam(float finalDamange, bool persistent, WeaponData atk_wpdata, STG_Unit attacker)
    {
        if (persistent)
        {
            // Persistent damage is counted at most once per 0.1 s. Ticks inside that window skip
            // the effect, event, counterattack and metal, and go straight to base damage.
            if (Time.time>last_per_conter_time+0.1f)
            {
                last_per_conter_time=Time.time;
            }
            else
            {
                return base.OnDam(finalDamange, persistent, atk_wpdata, attacker);
            }
        }
        //被持续伤害或一次性伤害命中时
        VEffect.CreateAtUnit("U_GHPSHD_UnderATK_CASTER_SORT",this); 
        SingletonCMN<GlobalEvent>.self.EVENT_LOSE_GHP?.Invoke(this);
        if (attacker)
        {
            if (!attacker.dead)
            {
                // Attackers whose data sets ig_ghp_shd never trigger the counterattack.
                if (!attacker.sd.main.GetAsBool("ig_ghp_shd",false))
                {
                    if (Vector2.Distance(attacker.GetBodyCenter(),
                    GetBodyCenter())<counter_distance
                    )
                    {
                        wpd.sd.TriggerAt(wpd,attacker,transform.position);
                    }
                }
            }
        }
        
        // Example: 2.1 damage gives 6.3, which rounds up to 7 metal.
        float dam=Mathf.CeilToInt(finalDamange*3f);
        STG.self.metal+=dam;
        FloatText.CreateFloatText(
            ConstData.Wrap_Metal("+"+ConstData.ICON_METAL+dam),
            GetBodyCenter());
        STG.self.OnCoreUnitDam(this,finalDamange);
        return base.OnDam(finalDamange,persistent,atk_wpdata,attacker);
    }
    public override void SetAnimation(string model_name, float scale = 1)
    {
        base.SetAnimation(model_name, scale);
    }
    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (ani)
        {
            ani.SetProducing(false);
        }
        reduced_hp=unit_data.max_hp.value-STG.self.ghp;
    }
    public override void Die(bool play_ani=true)
    {
        base.Die(true);
        VEffect.CreateAtUnit("U_GHPSHD_Break_CASTER",this);
        VEffect.CreateAtPos("B_SHIELD_BREAK_F1",transform.position);
    }
}
