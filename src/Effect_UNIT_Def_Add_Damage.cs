/*
 * Adds the target's current shield times add to its attack, so 20 shield with the default add of 5
 * gives +100 attack.
 */
using UnityEngine;
using DG.Tweening;

//攻击+护垫值
public class Effect_UNIT_Def_Add_Damage : UnitEffect
{
    private float add = 0;
    private SuperMod<float> damage_mod;

    public override void OnStart()
    {
        base.OnStart();

        add = sd.main.GetAsFloat("add", 5f);

        damage_mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0f, mods);
    }
    public override void Update(float delta)
    {
        base.Update(delta);
        float add_damage = target.cur_shd * add;

        //提高攻击力
        if (damage_mod.mod_value != add_damage)
        {
            damage_mod.mod_value = add_damage;
            damage_mod.cv.dirty = true;
        }
    }
}
