/*
 * Heals or hurts a target by rewriting reduced_hp, the amount of damage it has taken, then passes
 * the chain on through sd.Next.
 */
using UnityEngine;

public class WeaponActionCHANGE_HP : WeaponAction {
    public string type;
    protected float value;
    protected string retarget_value;
    public override void Parse(ParsableObject parseObj) {
        base.Parse(parseObj);
        type = parseObj.GetAsString("type", "");
        // Without the key, value keeps its previous value, which is zero on a fresh action.
        if (parseObj.Has("value"))
            value = parseObj.GetAsFloat("value", 0);
        retarget_value = parseObj.GetAsString("retarget_value", "");
    }

    public override void Call() {
        base.Call();
        // retarget_value names a weapon data entry that replaces value at call time.
        if (!string.IsNullOrEmpty(retarget_value)) {
            if (wp_data.HasValue(retarget_value)) {
                value = wp_data.Get<float>(retarget_value).value;
            }
        }

        switch (type) {
            // reduced_hp counts damage taken, so ADD lowers it. E.g. ADD_PERSENT 0.2 on max_hp 500
            // removes 100. An unknown type changes nothing.
            case "ADD_PERSENT":
                target.reduced_hp -= value * target.unit_data.max_hp.value;
                break;

            case "ADD":
                target.reduced_hp -= value;
                break;

            case "SET_PERSENT":
                target.reduced_hp = value * target.unit_data.max_hp.value;
                break;

            case "SET":
                target.reduced_hp = value;
                break;

            case "SUB_PERSENT":
                target.reduced_hp += value * target.unit_data.max_hp.value;
                break;

            case "SUB":
                target.reduced_hp += value;
                break;

        }

        // Clamping at 0 keeps healing from raising HP past full.
        target.reduced_hp = UnityEngine.Mathf.Max(target.reduced_hp, 0);

        sd.Next(this, attacker, target, from_pos, target.GetBodyCenter(), base_damage);
    }
}
