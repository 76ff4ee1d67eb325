/*
 * Gate in a weapon's action chain that continues through sd.Next only when the target's HP percent
 * passes the configured check. Like CHANGE_HP, it lets retarget_value swap in a threshold from
 * weapon data.
 */
using UnityEngine;
public class WeaponActionCHECK_HP : WeaponAction {
    protected string type;
    protected float value;
    protected string retarget_value;
    public override void Parse(ParsableObject parseObj) {
        base.Parse(parseObj);
        type = parseObj.GetAsString("type", "");
        value = parseObj.GetAsFloat("value", 0);
        retarget_value = parseObj.GetAsString("retarget_value", "");
    }

    public override void Call() {
        base.Call();
        // Without a target the chain stops here.
        if (target == null)
            return;

        if (!string.IsNullOrEmpty(retarget_value)) {
            if (wp_data.HasValue(retarget_value)) {
                value = wp_data.Get<float>(retarget_value).value;
            }
        }


        switch (type) {
            // more_than needs cur_hp_percent ≥ value and less_than needs ≤ value, so a tie passes
            // either check. Any other type always passes.
            case "more_than":
                if (target.cur_hp_percent < value)
                    return;
                break;
            case "less_than":
                if (target.cur_hp_percent > value)
                    return;
                break;
        }

        sd.Next(this, attacker, target, from_pos, target.GetBodyCenter(), base_damage);
    }
}
