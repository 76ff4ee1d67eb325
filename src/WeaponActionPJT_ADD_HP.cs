/*
 * Projectile step paid for in health. It costs the attacker half its current HP, adds that amount
 * to base_damage, then fires through GenPJT.
 */
using UnityEngine;
public class WeaponActionPJT_ADD_HP : WeaponActionPJT {

    public override void Parse(ParsableObject parseObj) {
        base.Parse(parseObj);
    }
    public override void Call() {
        if (attacker != null) {
            //扣除当前50%生命值
            float temp = attacker.cur_hp * 0.5f;
            // Below 10 HP the cost would be under 5, and nothing fires. E.g. 80 HP pays 40 and
            // adds 40 to the damage.
            if(temp < 5){
                return;
            }
            attacker.reduced_hp += temp;
            base_damage += temp;
            
            
            GenPJT(wp_data, attacker, from_pos, target, tar_pos);
        }
    }
}
