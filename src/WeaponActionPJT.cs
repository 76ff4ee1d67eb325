/*
 * Fires a projectile as one step of a weapon's action chain. Call aims at the target's current
 * body centre and launches through GenPJT. GenPJT takes a pooled resource, attaches the projectile
 * class named in the config and wires it back to this action. A hit calls OnPJT_Callback, which
 * continues the chain with the victim. When end_call is set, the projectile's release runs the
 * chain once more with act_cell briefly set from end_call.
 */
using UnityEngine;

public class WeaponActionPJT : WeaponAction {
    protected string path;
    protected float speed;
    protected float spread;
    protected float pjt_scale;
    protected float rd_offset;
    protected float pos_up;
    protected string class_name;
    protected int end_call;

    public PJTBase pjt;

    public override void Parse(ParsableObject parseObj) {
        base.Parse(parseObj);
        path = parseObj.ObjValueAsString();
        speed = parseObj.GetAsFloat("speed", 0);
        spread = parseObj.GetAsFloat("spread", 0);

        rd_offset = parseObj.GetAsFloat("rd_offset", 0);
        pjt_scale = parseObj.GetAsFloat("pjt_scale", 1f);
        class_name = parseObj.GetAsString("class", "");
        end_call = parseObj.GetAsInt("end_call", -1);
        pos_up = parseObj.GetAsFloat("pos_up", 0);
    }
    public override void Call() {
        // A missing or dead target keeps the tar_pos the caller filled in.
        if (target != null && !target.dead) {
            tar_pos = target.GetBodyCenter();
        }
        from_pos.y += pos_up;
        pjt = GenPJT(wp_data, attacker, from_pos, target, tar_pos);
        pjt.transform.localScale = Vector3.one * pjt_scale;
    }

    protected PJTBase GenPJT(WeaponData wp_data, STG_Unit attacker, Vector3 from_pos, STG_Unit target, Vector3 tar_pos) {
        PJT_RES res = (PJT_RES)STG.self.pool.GetPoolItem(path);

        // The component type is resolved at run time from the class name in the config.
        System.Type t = System.Type.GetType(class_name);

        var tpjt = (PJTBase)(res.gameObject.AddComponent(t));
        tpjt.res = res;
        tpjt.wp_action = this;
        tpjt.unit_attacker = attacker;
        tpjt.unit_target = target;
        tpjt.from_pos = from_pos;
        // The aim point is jittered within a circle of radius rd_offset around the target point.
        tpjt.to_pos = tar_pos + (Vector3)UnityEngine.Random.insideUnitCircle * rd_offset;
        tpjt.move_speed = speed;

        tpjt.wp_data = wp_data;
        tpjt.SetAsPO(po);

        // Which faction the projectile may hit comes from the weapon data when present, otherwise
        // from the config.
        Fraction target_fraction = sd.target;
        if (wp_data != null) {
            target_fraction = wp_data.target_fraction_final;
        }
        tpjt.fraction = target_fraction;
        tpjt.call_back = (u, v) => {
            OnPJT_Callback(u, v);
        };
        if (end_call != -1) {
            tpjt.EVENT_RELEASE += (p) => {
                OnPJTT_Release(p);
            };
        }
        tpjt.Launch();
        return tpjt;
    }

    public void OnPJT_Callback(STG_Unit victim, Vector3 wpos) {
        sd.Next(this, attacker, victim, from_pos, wpos, base_damage);
    }

    public void OnPJTT_Release(Vector3 wpos) {
        // act_cell is swapped to end_call - 1 only for the duration of sd.Next and then restored,
        // so later hit callbacks still see the original cell.
        int temp = act_cell;
        act_cell = end_call - 1;
        sd.Next(this, attacker, null, from_pos, wpos, base_damage);
        act_cell = temp;
    }
}
